/*
 * Detects when the target has been out of reach below for a while. While the brain is grounded,
 * the target is too low and the ground is not a one-way platform, a timer builds up. After 0.2 s
 * of that, control switches to MastaFollowPathToReachTargetAI with the target and path. Nothing
 * happens until a path is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerFollowTargetStepsAI : MachinaStateComposite, IMastaTargeter {

    Transform _target;
    public Transform target {
        get => _target;
        set { _target = value; }
    }
    public Transform transform => _transform;
    Transform _transform;

    public IReadOnlyList<Vector2> path { get; set; }

    KappaCollisionInfo collisionInfo;

    TargetInformationGiver targetInfo;

    float timer;
    const float TRIGGER_FOLLOW_AFTER = .2f;

    #region INIT

    public TriggerFollowTargetStepsAI() {
        targetInfo = new TargetInformationGiver(this);
    }

    public override void OnEnter() {
        base.OnEnter();

        InitProvider(ref collisionInfo);

        if (_transform == null) { _transform = brainTransform; }

        timer = 0f;
    }

    #endregion

    public override void FixedUpdateMasta(float fdt) {
        base.FixedUpdateMasta(fdt);

        if (path == null) { return; }

        ManageTimer(fdt);

        if (IsConsideredLost()) { FollowTargetSteps(); }
    }

    void ManageTimer(float fdt) {
        if (TargetVerticallyOutOfReach()) {
            timer += fdt;
        } else {
            // Any step that fails the condition resets the timer, so it measures continuous time
            // out of reach.
            timer = 0f;
        }
    }

    bool TargetVerticallyOutOfReach() {
        return collisionInfo.IsGrounded() && targetInfo.IsTooLow() && !IsOnOneWayPlatform();
    }
    bool IsOnOneWayPlatform() {
        // Ground colliders with usedByEffector set count as one-way platforms; no ground collider
        // counts as not one-way.
        return collisionInfo.IsGrounded() ? collisionInfo.GetCurrentGroundCollider()?.usedByEffector ?? false : false;
    }
    bool IsConsideredLost() {
        return timer >= TRIGGER_FOLLOW_AFTER;
    }

    void FollowTargetSteps() {
        // The controller's own instance is configured with the target and path before control
        // switches to it.
        var state = this.GetControllerStateOfType<MastaFollowPathToReachTargetAI>();
        state.target = target;
        state.SetPath(path);
        SetControllerState(state);
    }

}
