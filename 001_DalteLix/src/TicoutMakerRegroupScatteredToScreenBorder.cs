/*
 * Builds a TicoutRegroupScatteredToScreenBorder for one screen side, with an overrideHeight flag
 * and a height that defaults to 0.5; both are copied from the FSM variables.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;
using UnityEngine;

public class TicoutMakerRegroupScatteredToScreenBorder : FsmStateTicoutAction
{
    public TicoutRegroupScatteredToScreenBorder.Side side;
    public FsmBool overrideHeight;
    public FsmFloat height = 0.5f;

    protected override Ticout CreateTicout()
    {
        return new TicoutRegroupScatteredToScreenBorder()
        {
            side = side,
            overrideHeight = overrideHeight.Value,
            height = height.Value,
        };
    }
}
