/*
 * Stores the selected brain's GameObject in a variable, or null when the selector returns no
 * brain.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class GetBrain : FsmStateAction {
    public BrainSelector brainToGet;
    [UIHint(UIHint.Variable)]
    public FsmGameObject fetchedBrain;
    public override void OnEnter() {
        base.OnEnter();
        fetchedBrain.Value = brainToGet.Get()?.gameObject;
        Finish();
    }

}
