/// <summary>
/// Sub-state that, on entry, releases the brain from ongoing traversal: it lets go of a grabbed
/// ladder, unhooks any swing, and closes the umbrella unless includeUmbrella is false (true by
/// default). Each action is looked up on entry and skipped when absent, so a brain lacking a
/// capacity is left alone.
/// </summary>
public class ResetAll : MachinaState {

    public bool includeUmbrella { get; set; } = true;

    KappaCollisionInfo collisionInfo;

    KappaToClimb kappaToClimb;
    KappaToSwing kappaToSwing;
    KappaToUseUmbrella kappaToUseUmbrella;

    public override void OnEnter() {
        base.OnEnter();

        InitProvider(ref collisionInfo);

        ResetKappaToClimb();
        ResetKappaToSwing();
        if (includeUmbrella) { ResetKappaToUseUmbrella(); }
    }

    #region RESET

    void ResetKappaToClimb() {
        InitAction(ref kappaToClimb, false);

        if (kappaToClimb != null && kappaToClimb.HasGrabbedLadder()) {
            kappaToClimb.LetGoOfLadder();
        }
    }
    void ResetKappaToSwing() {
        InitAction(ref kappaToSwing, false);

        kappaToSwing?.Unhook();
    }

    void ResetKappaToUseUmbrella() {
        InitAction(ref kappaToUseUmbrella, false);

        kappaToUseUmbrella?.CloseUmbrella();
    }

    #endregion
}
