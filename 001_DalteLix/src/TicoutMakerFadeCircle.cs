/*
 * Builds a TicoutFadeCircle, with the inspector fields renamed on the way: targetActiveTiny
 * becomes onActiveTiny, revealScreen becomes reveal, and targetPosition becomes target.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;
using UnityEngine;

public class TicoutMakerFadeCircle : FsmStateTicoutAction
{
    public bool revealScreen;
    public bool targetActiveTiny;
    public Transform targetPosition;

    protected override Ticout CreateTicout()
    {
        return new TicoutFadeCircle()
        {
            onActiveTiny = targetActiveTiny,
            reveal = revealScreen,
            target = targetPosition,
        };
    }
}
