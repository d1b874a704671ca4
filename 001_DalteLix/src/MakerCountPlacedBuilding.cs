/*
 * Sends onlyOne when the save shows exactly one constructed building, and multiples for any other
 * count, including zero.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class MakerCountPlacedBuilding : FsmStateAction {
    public FsmEvent onlyOne;
    public FsmEvent multiples;
    public override void OnEnter() {
        base.OnEnter();
        if (SaveViewEvents.GetConstructedBuildingsCount() == 1) {
            Fsm.Event(onlyOne);
        }
        else {
            Fsm.Event(multiples);
        }
    }
}
