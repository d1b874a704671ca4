/*
 * Resolves its brain selector into a cached brain on entry; it never calls Finish.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class FsmOffScreen : FsmStateAction {
    public BrainSelector target;
    private BrainBase _target;
    public override void OnEnter() {
        base.OnEnter();
        _target = target.Get();
    }

    public override void OnUpdate() {
        base.OnUpdate();
    }

    public override void OnExit() {
        base.OnExit();
    }
}
