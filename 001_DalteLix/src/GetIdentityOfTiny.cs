/*
 * Stores the selected tiny's identity sub, or an empty string if the brain is missing or not a
 * BrainCritterTiny.
 */
using HutongGames.PlayMaker;

public class GetIdentityOfTiny : FsmStateAction {
    public BrainSelector tiny;
    [UIHint(UIHint.Variable)]
    public FsmString id;
    
    public override void OnEnter() {
        base.OnEnter();
        
        id.Value = (tiny.Get() as BrainCritterTiny)?.signature.Identity.sub ?? string.Empty;
        Finish();
    }
}
