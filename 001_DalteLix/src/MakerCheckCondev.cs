/*
 * Sends the satisfied or the not-satisfied event based on the conditional event; it never calls
 * Finish.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class MakerCheckCondev : FsmStateAction {
    public DataConditionnalEvent condev;
    public FsmEvent eventSatisfied;
    public FsmEvent eventNotSatisfied;
    public override void OnEnter() {
        base.OnEnter();
        Fsm.Event(condev.IsSatisfied ? eventSatisfied : eventNotSatisfied);
    }
}
