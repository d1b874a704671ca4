/*
 * Walks the brain along a list of 2D points by moving one hidden target transform from node to
 * node, which both the horizontal and vertical movement sub-states chase. On entering, it starts
 * from the nearest node unless the brain already stands between that node and the next, in which
 * case it starts from the next one. Each fixed step checks whether the current node is reached
 * and, if so, advances. Going past the last node raises onDestinationReached. Setting maxMotion or
 * canUseElevationSuppliers forwards the value to the matching sub-state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FollowPathAI : MachinaStateComposite, IMastaTargeter {

    public System.Action onDestinationReached;

    float _maxMotion;
    public float maxMotion {
        get { return _maxMotion; }
        set {
            _maxMotion = value;
            moveHorizontallyToTarget.maxMotion = _maxMotion;
        }
    }

    bool _canUseElevationSuppliers;
    public bool canUseElevationSuppliers {
        get { return _canUseElevationSuppliers; }
        set {
            _canUseElevationSuppliers = value;
            moveVerticallyToTarget.canUseElevationSuppliers = _canUseElevationSuppliers;
        }
    }

    IReadOnlyList<Vector2> _path;
    public IReadOnlyList<Vector2> path {
        get => _path;
        set => _path = value;
    }
    /// <summary>
    /// The target is the shared node transform, so TargetInformationGiver measures distances to the
    /// current node.
    /// </summary>
    public Transform target => currentNode;
    public Transform transform => _transform;

    KappaCollisionInfo collisionInfo;

    int currentNodeIdx;
    Transform currentNode;
    Transform _transform;

    TargetInformationGiver targetInfo;

    MoveHorizontallyToTargetAI moveHorizontallyToTarget;
    MoveVerticallyToTargetAI moveVerticallyToTarget;

    const float AT_NODE_HORIZONTAL_DISTANCE = .1f;

    #region INIT

    public FollowPathAI() {
        // Each instance owns one scene object, which serves as the moving node target for both
        // sub-states.
        if (currentNode == null) { currentNode = new GameObject("NodePathTargeter").transform; }

        targetInfo = new TargetInformationGiver(this);

        // The reach distance of 0.05 is below the 0.1 node radius, so the mover keeps pushing
        // until IsAtCurrentNode accepts the node. A run distance of 0.1 means it runs whenever the
        // node is farther than that radius.
        moveHorizontallyToTarget = new MoveHorizontallyToTargetAI() {
            distanceFromTargetToReach = 0.05f,
            distanceFromWhichToRun = AT_NODE_HORIZONTAL_DISTANCE,
            target = currentNode
        };
        AddSubState(moveHorizontallyToTarget);

        moveVerticallyToTarget = new MoveVerticallyToTargetAI() {
            target = currentNode,
            tooLowDistance = 0.2f
        };
        AddSubState(moveVerticallyToTarget);
    }

    public override void OnEnter() {
        base.OnEnter();

        InitProvider(ref collisionInfo);

        if (_transform == null) { _transform = brainTransform; }

        // The path must be set before entering. An empty path sets index 0, which is not below
        // Count, so onDestinationReached fires at once.
        SetCurrentNode(path.Count == 0 ? 0 : GetNearestNodeIndexThatAvoidsGoingBackwards());
    }

    /// <summary>
    /// Example: brain at x = 5, nearest node 1 at x = 4, node 2 at x = 8. The signs of 5 - 4 and 5
    /// - 8 differ, so the brain is between them and node 2 is returned instead of walking back to
    /// node 1.
    /// </summary>
    int GetNearestNodeIndexThatAvoidsGoingBackwards() {
        int nearestNodeIdx = GetIndexOfNearestNode();

        if (IsLastNode(nearestNodeIdx)) { return nearestNodeIdx; }

        if (!IsInTheMiddleOf(path[nearestNodeIdx], path[nearestNodeIdx + 1])) {
            return nearestNodeIdx;
        }

        return nearestNodeIdx + 1;
    }
    int GetIndexOfNearestNode() {
        int nearestNodeIdx = 0;
        // Seeding with node 0 and using a strict comparison means ties keep the lowest index.
        float minDist = Vector2.Distance(transform.position, path[0]);
        for (int i = 0; i < path.Count; i++) {
            float dist = Vector2.Distance(transform.position, path[i]);
            if (dist < minDist) {
                minDist = dist;
                nearestNodeIdx = i;
            }
        }
        return nearestNodeIdx;
    }
    bool IsLastNode(int idx) {
        return idx == path.Count - 1;
    }
    /// <summary>
    /// Only x is compared. Standing exactly on a node's x gives Mathf.Sign(0) = 1, which counts as
    /// being on its right.
    /// </summary>
    bool IsInTheMiddleOf(Vector2 nodeA, Vector2 nodeB) {
        bool sameHorizontalDirection =
            Mathf.Sign(transform.position.x - nodeA.x)
            == Mathf.Sign(transform.position.x - nodeB.x);

        return !sameHorizontalDirection;
    }

    #endregion

    public override void FixedUpdateMasta(float fdt) {
        base.FixedUpdateMasta(fdt);

        if (IsAtCurrentNode()) {
            OnCurrentNodeReached();
        }
    }

    #region AT NODE

    public bool IsAtCurrentNode() {
        // Both the vertical check with 3 and the 0.1 horizontal radius must pass before the node
        // counts as reached.
        return targetInfo.IsVerticallyAt(3f) && targetInfo.HorizontalDistanceFromRef() <= AT_NODE_HORIZONTAL_DISTANCE;
    }

    void OnCurrentNodeReached() {
        // Pre-increment advances the index before SetCurrentNode stores it, so stepping past the
        // last node reports arrival.
        SetCurrentNode(++currentNodeIdx);
    }

    #endregion

    #region SET CURRENT NODE

    void SetCurrentNode(int nodeIndex) {
        currentNodeIdx = nodeIndex;

        if (currentNodeIdx >= path.Count) {
            OnDestinationReached();
            return;
        }

        currentNode.position = path[currentNodeIdx];
    }

    void OnDestinationReached() {
        onDestinationReached?.Invoke();
    }

    #endregion

}
