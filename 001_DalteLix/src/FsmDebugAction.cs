/*
 * Holds a context string and finishes as soon as it is entered.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class FsmDebugAction : FsmStateAction {
    public string someContext;

    public override void OnEnter() {
        base.OnEnter();
        Finish();
    }
}
