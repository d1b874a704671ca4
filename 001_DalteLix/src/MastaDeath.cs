/// <summary>
/// Composite death state whose ResetAll sub-state releases climbing, swinging and the umbrella. It
/// then clears submergence, stops movement and expression, and calls Die. Only when a die action
/// exists and the brain was not already dead on entry does it set MastaDeath on the controller
/// again.
/// </summary>
public class MastaDeath : MachinaStateComposite {

    public MastaDeath() {
        AddSubState(new ResetAll());
    }

    KappaSubmergenceInfo submergenceInfo;

    KappaToDie kappaToDie;
    KappaToMove kappaToMove;
    KappaToExpress kappaToExpress;

    public override void OnEnter() {
        base.OnEnter();

        InitProvider(ref submergenceInfo);

        InitAction(ref kappaToDie);
        InitAction(ref kappaToMove, false);
        InitAction(ref kappaToExpress, false);

        submergenceInfo?.Clear();
        kappaToMove?.Stop();
        kappaToExpress?.Stop();

        bool alreadyDead = kappaToDie == null || kappaToDie.IsDead();
        kappaToDie?.Die();
        if (!alreadyDead) { this.SetControllerState<MastaDeath>(); }
    }

}
