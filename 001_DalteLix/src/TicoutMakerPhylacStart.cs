/*
 * Marked obsolete in favour of TicoutMakerOrderToExpress; builds a TicoutPhylaStart from the owner
 * selector, the action and emotion, a lifetime, and a uid that identifies the phyla so that a
 * matching stop can reach it later.
 */
using HutongGames.PlayMaker;
using System;
using DalteLix.Tico;
using UnityEngine;

[Obsolete("instead : TicoutMakerOrderToExpress")]
public class TicoutMakerPhylacStart : FsmStateTicoutAction
{
    public BrainSelector phylaOwner;
    public PhylaActions action;
    public PhylaEmotions emotion;

    [HutongGames.PlayMaker.TooltipAttribute("negative is infinite")]
    public float lifetime = -1;
    [HutongGames.PlayMaker.TooltipAttribute("to identify the phila and interact with it later on")]
    public FsmString phylaUid;

    protected override Ticout CreateTicout()
    {
        return new TicoutPhylaStart()
        {
            parent = phylaOwner,
            action = action,
            emotion = emotion,
            lifetime = lifetime,
            phylaUid = phylaUid.Value,
        };
    }
}
