/*
 * Keeps breath holding in step with submergence every frame. It starts holding when the brain is
 * immersed and stops once it is out. When held breath can no longer continue, it switches the
 * controller to the death state.
 */
using UnityEngine;

public class BreathHolding : MachinaState {

    KappaSubmergenceInfo submergenceInfo;
    KappaToBreathHold kappaToBreathHold;

    #region INIT

    public override void OnEnter() {
        base.OnEnter();

        InitProvider(ref submergenceInfo);
        InitAction(ref kappaToBreathHold);
    }
    public override void OnExit() {
        base.OnExit();
    }

    #endregion

    public override void UpdateMasta(float dt) {
        base.UpdateMasta(dt);

        if (kappaToBreathHold == null) { return; }

        HandleBreathHoldingTransition();
        TriggerDeathWhenRunningOutOfAir();
    }

    /// <summary>
    /// The early returns allow at most one transition per frame, and the two conditions cannot both
    /// be true.
    /// </summary>
    void HandleBreathHoldingTransition() {
        if (!kappaToBreathHold.HoldingBreath() && submergenceInfo.IsImmersed()) {
            kappaToBreathHold.StartHoldingBreath();
            return;
        }
        if (kappaToBreathHold.HoldingBreath() && !submergenceInfo.IsImmersed()) {
            kappaToBreathHold.StopHoldingBreath();
            return;
        }
    }
    /// <summary>
    /// This runs after the transition, so a brain that surfaced this frame is no longer holding
    /// breath and is not killed.
    /// </summary>
    void TriggerDeathWhenRunningOutOfAir() {
        if (kappaToBreathHold.HoldingBreath() && !kappaToBreathHold.CanContinueToHoldBreath()) {
            this.SetControllerState<MastaDeath>();
        }
    }

}
