/*
 * Snaps to the target on entry if one is set and unsnaps on exit. Once grounded, it returns to
 * MastaTransitToSnapAI with the same target.
 */
using UnityEngine;

public class MastaSnapedAI : MachinaState
{
    private KappaCollisionInfo collisionInfo;
    private KappaToSnap kappaToSnap;

    public Transform target { get; set; }

    public override void OnEnter()
    {
        base.OnEnter();

        this.InitProvider(ref collisionInfo);
        this.InitAction(ref kappaToSnap);

        if ( target != null )
        {
            kappaToSnap?.SnapTo(target);
        }
    }

    public override void OnExit()
    {
        base.OnExit();

        kappaToSnap?.Unsnap();
    }

    public override void FixedUpdateMasta(float fdt)
    {
        base.FixedUpdateMasta(fdt);

        // Touching the ground counts as having lost the snap.
        if ( collisionInfo.IsGrounded() )
        {
            GetBackToTransitionState();
        }
    }

    private void GetBackToTransitionState()
    {
        var state = this.GetControllerStateOfType<MastaTransitToSnapAI>();
        // The target is handed back so the transit state approaches the same object again.
        state.target = target;
        SetControllerState(state);
    }
}
