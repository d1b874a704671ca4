/*
 * Makes the brain jump when the target is above it by more than distanceFromWhichToJump, with a
 * half-second cooldown counted in fixed time. By default it only acts while the brain is airborne;
 * groundedJump lets it act from the ground too.
 */
using UnityEngine;

public class JumpToTargetAI : MachinaState, IMastaTargeter {

    public float distanceFromWhichToJump { get; set; }
    public bool groundedJump { get; set; }
    public Transform target { get; set; }
    public Transform transform => _transform;

    Transform _transform;
    KappaCollisionInfo collisionInfo;
    KappaToJump kappaToJump;

    TargetInformationGiver targetInfo;

    float jumpCooldown;

    const float JUMP_COOLDOWN_DURATION = 0.5f;

    #region INIT

    public JumpToTargetAI() {
        distanceFromWhichToJump = 1f;
        groundedJump = false;
        targetInfo = new TargetInformationGiver(this);
    }

    public override void OnEnter() {
        base.OnEnter();

        InitProvider(ref collisionInfo);
        InitAction(ref kappaToJump);

        if (_transform == null) { _transform = brainTransform; }

        jumpCooldown = 0f;
    }

    #endregion

    public override void FixedUpdateMasta(float fdt) {
        base.FixedUpdateMasta(fdt);

        // The cooldown keeps falling below zero while idle; only whether it is at or below zero
        // matters.
        jumpCooldown -= fdt;

        HandleJump();
    }

    void HandleJump() {
        if (collisionInfo.IsGrounded() && !groundedJump) { return; }
        if (CanJump() && HasToJump()) {
            Jump();
        }
    }

    bool CanJump() {
        return jumpCooldown <= 0f;
    }
    bool HasToJump() {
        if (!targetInfo.IsAbove()) { return false; }

        // Example with the default of 1: a target 1.5 above triggers a jump, while one 0.8 above
        // does not.
        return targetInfo.VerticalDistanceFromRef() > distanceFromWhichToJump;
    }
    void Jump() {
        // A failed TryJump leaves the cooldown expired, so the jump is retried on the next step.
        if (kappaToJump.TryJump())
            jumpCooldown = JUMP_COOLDOWN_DURATION;
    }
}
