/// <summary>
/// Passes the configured liflet to the encyclopedia injection, then finishes.
/// </summary>
public class FsmLiftetInjection : HutongGames.PlayMaker.FsmStateAction {
    public LifletSignatures liflet;
    
    public override void OnEnter() {
        base.OnEnter();
        Encyclopedia.injectLiflet(liflet);
        Finish();
    }
}
