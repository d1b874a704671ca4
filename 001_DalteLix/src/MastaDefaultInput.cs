/*
 * Acts as a dispatcher: on every update it checks the character's situation and moves the
 * controller to the input state that fits it. Every branch of SwitchToTheRightState ends in a
 * SetControllerState call, so this state hands control on at its first update. The collision and
 * submergence providers and the climb, swing and umbrella actions are fetched on entry and may be
 * null; each check guards against that.
 */
using UnityEngine;

public class MastaDefaultInput : MachinaState
{
    private KappaCollisionInfo     collisionInfo;
    private KappaSubmergenceInfo   submergenceInfo;
    private KappaToClimb           kappaToClimb;
    private KappaToSwing           kappaToSwing;
    private KappaToUseUmbrella   kappaToUseUmbrella;
    
    public override void OnEnter()
    {
        base.OnEnter();
        InitProvider(ref collisionInfo);
        InitProvider(ref submergenceInfo);
        InitAction(ref kappaToClimb, false);
        InitAction(ref kappaToSwing, false);
        InitAction(ref kappaToUseUmbrella, false);
    }
    
    public override void UpdateMasta(float dt)
    {
        base.UpdateMasta(dt);
        SwitchToTheRightState();
    }

    /// <summary>
    /// Checks run in priority order: ladder, rope, fluid, umbrella, then ground or air. For
    /// example, a character holding a ladder while in fluid goes to the ladder state.
    /// </summary>
    private void SwitchToTheRightState()
    {
        if (kappaToClimb != null && kappaToClimb.HasGrabbedLadder())
        {
            SetControllerState<MastaOnLadderInput>(); return;
        }
        if (kappaToSwing != null && kappaToSwing.Hooked())
        {
            SetControllerState<MastaOnRopeInput>(); return;
        }
        if (submergenceInfo != null && submergenceInfo.IsInFluid())
        {
            SetControllerState<MastaOnFluidSurfaceInput>(); return;
        }
        if (kappaToUseUmbrella != null && kappaToUseUmbrella.UmbrellaIsDeployed())
        {
            // With the umbrella open, a missing collision provider counts as grounded, the same as
            // in the plain ground branch below.
            if (collisionInfo == null || collisionInfo.IsGrounded())
                SetControllerState<MastaOnGroundUmbrellaInput>();
            else
                SetControllerState<MastaOnMidairUmbrellaInput>();
            return;
        }
        if (collisionInfo == null)
        {
            SetControllerState<MastaOnGroundInput>(); return;
        }
        if (collisionInfo.IsGrounded())
        {
            SetControllerState<MastaOnGroundInput>(); return;
        }
        
        SetControllerState<MastaOnMidairInput>();
    }
}
