/*
 * Holds a brain selector and finishes as soon as it is entered.
 */
using HutongGames.PlayMaker;

public class FocusEditorTinyByBrain : FsmStateAction {
    public BrainSelector selector;
    public override void OnEnter() {
        base.OnEnter();
        Finish();
    }
}
