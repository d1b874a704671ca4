/*
 * Shows the demo content when a UiRebootDemo instance exists, then finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class TFsmUiDemo : FsmStateAction
{
    public override void OnEnter()
    {
        base.OnEnter();
        UiRebootDemo.instance?.onShowDemoContent();
        Finish();
    }
}
