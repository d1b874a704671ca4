/*
 * Remembers the tiny selected on entry and finishes once the selection changes to a different
 * tiny. If nothing is selected and allowNull is off, it finishes at once.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.Serialization;

public class FsmHoldSelectionChanged : FsmStateAction {
    public bool allowNull;
    [SerializeField]
    private BrainCritterTiny current;
    
    public override void OnEnter() {
        base.OnEnter();
        current = TinySelector.instance.getCurrentTiny();
        if (!allowNull) {
            if (current == null) {
                Finish();
                return;
            }
        }
        TinySelector.instance.onSelectionChanged += onChange;
    }

    private void onChange(ISelectable selection) {
        // A selection that is not a BrainCritterTiny becomes null here. It therefore counts as a
        // change unless the stored tiny was also null.
        BrainCritterTiny bct = selection as BrainCritterTiny;
        if (current != bct) {
            Finish();
        }
    }
    
    public override void OnExit() {
        base.OnExit();
        TinySelector.instance.onSelectionChanged -= onChange;
    }
}
