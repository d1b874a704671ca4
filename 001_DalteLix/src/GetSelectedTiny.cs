/*
 * Writes the BrainCritterTiny taken from the controllables queue into a GameObject variable, then
 * finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class GetSelectedTiny : FsmStateAction {
    [UIHint(UIHint.Variable)]
    public FsmGameObject selectedTiny;

    public override void OnEnter() {
        base.OnEnter();
        
        BrainCritterTiny selection = TinySelector.instance.getFromControllablesQueue<BrainCritterTiny>();
        
        // With an empty selection it only warns and returns before Finish, so the action does not
        // finish and the state cannot complete through it.
        if (selection == null) {
            Debug.LogWarning("asking for BrainCritterTiny selection : but selection is empty");
            return;
        }

        MonoBehaviour unit = selection;
        if (unit == null) {
            Debug.LogWarning("asking for selectino : has a selection but not a mono ? " +selection);
            return;
        }
        selectedTiny.Value = unit.gameObject;
        
        Finish();
    }
}
