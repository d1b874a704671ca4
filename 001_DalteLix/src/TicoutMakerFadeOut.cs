/*
 * Builds a TicoutFadeOut that takes no settings from this action.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;
using UnityEngine;

public class TicoutMakerFadeOut : FsmStateTicoutAction
{
    protected override Ticout CreateTicout()
    {
        return new TicoutFadeOut()
        {
            
        };
    }
}
