/*
 * Dashes the brain toward an offset from a target and goes back to the saved controller state when
 * the dash reports arrival. It goes back at once if there is no dash capacity or it cannot dash.
 * Once the dash starts, jumping is disabled until the next landing, and OnExit stops the dash
 * whether or not it arrived.
 */
using UnityEngine;

public class MastaDashTowardsAI : MachinaState {
    private KappaToDash kappaToDash;
    private KappaToJump kappaToJump;

    public Transform target { get; set; }
    public Vector2 relativePosToTarget { get; set; }

    public override void OnEnter() {
        base.OnEnter();
        this.InitAction(ref this.kappaToDash);
        this.InitAction(ref this.kappaToJump, false);
        if (this.kappaToDash == null || !this.kappaToDash.CanDash()) {
            base.GoBackToSavedControllerState();
            return;
        }
        this.kappaToDash.DashTowards(this.target, this.relativePosToTarget, this.AtDestination);
        this.kappaToJump?.DisableJumpUntilNextLanding();
    }

    private void AtDestination() {
        base.GoBackToSavedControllerState();
    }

    public override void OnExit() {
        base.OnExit();
        this.kappaToDash?.Stop();
    }
}
