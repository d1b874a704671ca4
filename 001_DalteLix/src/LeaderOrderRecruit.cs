/*
 * Makes the BrainCritterTiny from the controllables queue recruit within whistleDistance, silently
 * by default, then finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class LeaderOrderRecruit : FsmStateAction {
    public float whistleDistance = 20f;
    public FsmBool silently = (FsmBool)true;

    public override void OnEnter() {
        base.OnEnter();
        ISelectable selection = TinySelector.instance.getFromControllablesQueue<BrainCritterTiny>();
        // With no selection it warns and returns before Finish, so the action stays running.
        if (selection == null) {
            Debug.LogWarning("asking for BrainCritterTiny selection : but selection is empty");
            return;
        }

        (selection as BrainCritterTiny)
            .GetConcreteCapacityOfType<KappaToRecruit>()
            .RecruitWithin(whistleDistance, silently.Value);
        
        Finish();
    }
}
