/*
 * Builds a TicoutFadeIn that takes no settings from this action.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;
using UnityEngine;

public class TicoutMakerFadeIn : FsmStateTicoutAction
{
    protected override Ticout CreateTicout()
    {
        return new TicoutFadeIn()
        {
            
        };
    }
}
