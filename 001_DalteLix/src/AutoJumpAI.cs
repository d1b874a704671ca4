/*
 * Makes the brain jump when it is grounded, the "Forward" raycast hits something, and either there
 * is no target or the target is not horizontally near. The collision and environment providers and
 * the jump action are fetched on each entry.
 */
using UnityEngine;

public class AutoJumpAI : MachinaState, IMastaTargeter {

    public Transform target { get; set; }
    public Transform transform => brainTransform;

    KappaCollisionInfo collision;
    KappaEnvironmentInfo environment;
    KappaToJump toJump;

    readonly TargetInformationGiver targetInfo;

    #region INIT

    public AutoJumpAI() {
        targetInfo = new TargetInformationGiver(this);
    }

    public override void OnEnter() {
        base.OnEnter();

        InitProvider(ref collision);
        InitProvider(ref environment);
        InitAction(ref toJump);
    }

    #endregion

    public override void FixedUpdateMasta(float fdt) {
        base.FixedUpdateMasta(fdt);

        if (environment == null) { return; }

        if (ShouldJump() && environment.RaycastIntersects("Forward")) {
            toJump?.TryJump();
        }
    }

    /// <summary>
    /// With no target, the decision rests only on being grounded, so the state still works without
    /// a target assigned.
    /// </summary>
    bool ShouldJump() {
        return
            collision.IsGrounded()
            && (target == null
                || !targetInfo.IsHorizontallyNear());
    }

}
