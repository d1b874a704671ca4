/*
 * Steers the owning brain along a list of 2D points, one node at a time. On start it borrows a
 * pooled Transform, gives it as the target to a MastaFollowTargetAI controller state, and places
 * it on the first node to head for. Each update checks whether the brain has reached that node,
 * then moves the Transform to the next point. Past the last point it invokes destinationReached,
 * deactivates itself and switches the controller to MastaDefaultInput. Dispose hands the borrowed
 * Transform back to the dispenser.
 */
using DalteLix.Singleton;
using System;
using UnityEngine;

public class FollowPathRoutine : MachinaMetaRoutine, IMastaTargeter
{
    private int currentNodeIdx;
    private Transform currentNode;
    private TargetInformationGiver targetInfo;

    // Constants.
    private const float AT_NODE_HORIZONTAL_DISTANCE = .4f;

    // ================================================

    public Action destinationReached { private get; set; }

    public float maxMotion { get; set; }

    /// <summary>
    /// Must be set and non-empty before OnStart, because the nearest-node search reads path[0] with
    /// no length check.
    /// </summary>
    public Vector2[] path { get; set; }

    public Transform transform { get; private set; }

    public Transform target { get => currentNode; }

    // ================================================

    public override void OnStart()
    {
        base.OnStart();
        this.transform = brainTransform;
        this.currentNode = SingletonMono<TransformDispenser>.instance.Get();

        this.targetInfo = new TargetInformationGiver(this);

        var controllerState = GetControllerStateOfType<MastaFollowTargetAI>();
        controllerState.target = currentNode;
        controllerState.maxMotion = maxMotion;
        SetControllerState(controllerState);

        SetCurrentNode(GetNearestNodeIndexThatAvoidsGoingBackwards());
    }

    public override void Dispose()
    {
        base.Dispose();
        SingletonMono<TransformDispenser>.instance.Recycle(currentNode);
        this.destinationReached = null;
    }

    // ================================================

    private int GetNearestNodeIndexThatAvoidsGoingBackwards()
    {
        int nearestIdx = GetIndexOfNearestNode();

        if (IsLastNode(nearestIdx))
            return nearestIdx;

        // If the brain's x lies between the nearest node and the next one, the nearest node is
        // already behind it. Example: at x=5 with nodes at x=4 and x=7, the signs differ, so it
        // heads for index+1.
        if (!IsInTheMiddleOf(path[nearestIdx], path[nearestIdx + 1]))
            return nearestIdx;

        // Silly optimization: skip one more node because we don't want to go backwards in the first frame !
        return nearestIdx + 1;
    }

    private int GetIndexOfNearestNode()
    {
        var idx = 0;
        var dist = Vector2.Distance(transform.position, path[0]);
        // Starting at 0 measures the first node again, and the strict < keeps the earliest index
        // on ties.
        for (int i = 0; i < path.Length; i++)
        {
            var iDist = Vector2.Distance(transform.position, path[i]);
            if (iDist < dist)
            {
                dist = iDist;
                idx = i;
            }
        }
        return idx;
    }

    // ================================================

    private bool IsLastNode(int idx)
    {
        return idx == path.Length - 1;
    }

    private bool IsInTheMiddleOf(Vector2 nodeA, Vector2 nodeB)
    {
        // Only x is compared. Mathf.Sign returns 1 for zero, so an x equal to a node's x counts as
        // being on its right.
        return Mathf.Sign(transform.position.x - nodeA.x) != Mathf.Sign(transform.position.x - nodeB.x);
    }

    // ================================================

    public override void UpdateRoutine(float dt)
    {
        base.UpdateRoutine(dt);

        if (IsAtCurrentNode())
            OnCurrentNodeReached();
    }

    public bool IsAtCurrentNode()
    {
        // The vertical check goes through IsVerticallyAt(3f), and the horizontal distance must be
        // at most 0.4. Both must hold before the index advances.
        return targetInfo.IsVerticallyAt(3f)
            && targetInfo.HorizontalDistanceFromRef() <= AT_NODE_HORIZONTAL_DISTANCE;
    }

    private void OnCurrentNodeReached()
    {
        SetCurrentNode(++currentNodeIdx);
    }

    // ================================================

    private void SetCurrentNode(int nodeIndex)
    {
        this.currentNodeIdx = nodeIndex;
        if (currentNodeIdx >= path.Length)
            OnDestinationReached();
        else
            currentNode.position = path[currentNodeIdx];
    }

    private void OnDestinationReached()
    {
        this.destinationReached?.Invoke();
        DeactivateItself();
        SetControllerState<MastaDefaultInput>();
    }
}
