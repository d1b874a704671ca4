/// <summary>
/// On entry, resets the brain, resurrects it and hands control straight back to the default input
/// state.
/// </summary>
public class MastaRevive : MachinaState {

    KappaToDie kappaToDie;

    public override void OnEnter() {
        base.OnEnter();

        InitAction(ref kappaToDie);

        brain.ResetState();
        kappaToDie.Resurrect();
        this.SetControllerState<MastaDefaultInput>();
    }

}
