/*
 * Marks the assigned portal as crossed, skipping when none is assigned, then finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class MakerZopoSetCrossed : FsmStateAction
{
    public ZonePortalOnce zopo;

    public override void OnEnter()
    {
        base.OnEnter();
        this.zopo?.setCrossed();
        Finish();
    }
}
