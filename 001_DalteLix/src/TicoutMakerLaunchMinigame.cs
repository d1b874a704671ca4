/*
 * Builds a TicoutLaunchMinigame from an FSM object; the as cast gives a null minigame when the
 * object is unset or is not an OisterMinigame.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class TicoutMakerLaunchMinigame : FsmStateTicoutAction
{
    [ObjectType(typeof(OisterMinigame))]
    public FsmObject minigame;

    protected override DalteLix.Tico.Ticout CreateTicout()
    {
        return new TicoutLaunchMinigame()
        {
            minigame = minigame.Value as OisterMinigame
        };
    }    
}
