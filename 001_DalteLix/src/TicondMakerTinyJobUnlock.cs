/*
 * Builds a job unlock condition whose job is the tiny identity string picked in the inspector.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using DalteLix.Tico;

[ActionCategory("Ticond Maker")]
public class TicondMakerTinyJobUnlock : FsmStateTicondAction
{
    [TinyStringPicker]
    public string identity;

    protected override Ticond CreateTicond()
    {
        return new TicondTinyJobUnlock()
        {
            job = identity
        };
    }
}
