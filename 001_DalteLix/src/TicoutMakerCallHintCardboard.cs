/*
 * PlayMaker action that builds a TicoutCallHintCardboard from a plain hint uid string and a focus
 * Transform taken from an FSM object.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;
using UnityEngine;

public class TicoutMakerCallHintCardboard : FsmStateTicoutAction
{
    public string hintUid;
    [ObjectType(typeof(Transform))]
    public FsmObject vcamFocus;

    protected override Ticout CreateTicout()
    {
        // The as cast gives a null vcamFocus when the FSM object is unset or is not a Transform.
        return new TicoutCallHintCardboard() { hintUid = hintUid, vcamFocus = vcamFocus.Value as Transform };
    }
}
