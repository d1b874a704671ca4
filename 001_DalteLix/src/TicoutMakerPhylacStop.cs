/*
 * Marked obsolete in favour of TicoutMakerOrderToStopExpressing; builds a TicoutPhylaStop that
 * reaches a phyla through the uid it was given at start.
 */
using HutongGames.PlayMaker;
using System;
using DalteLix.Tico;
using UnityEngine;

[Obsolete("instead : TicoutMakerOrderToStopExpressing")]
public class TicoutMakerPhylacStop : FsmStateTicoutAction
{
    [Header("to identify the phila and interact with it later on")]
    public FsmString phylaUid;

    protected override Ticout CreateTicout()
    {
        return new TicoutPhylaStop()
        {
            phylaUid = phylaUid.Value,
        };
    }
}
