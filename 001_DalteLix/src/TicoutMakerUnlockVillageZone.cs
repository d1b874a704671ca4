/*
 * Marked obsolete: it logs an error naming its GameObject when it awakens, and it creates no
 * ticout.
 */
using System;
using UnityEngine;
using DalteLix.Tico;

[System.Obsolete]
public class TicoutMakerUnlockVillageZone : FsmStateTicoutAction
{
    public override void Awake()
    {
        base.Awake();
        Debug.LogError("deprec : don't use @ "+Fsm.GameObject.name,Fsm.GameObject);
    }
    protected override Ticout CreateTicout()
    {
        return null;
    }
}
