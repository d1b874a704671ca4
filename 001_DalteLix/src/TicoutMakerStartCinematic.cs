/*
 * Builds a ticout that starts a cinematic with the given brains regrouped toward one screen side
 * and an optional height override; the FSM values are read once here.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerStartCinematic : FsmStateTicoutAction
{
    public BrainSelector[] brainsTakingPart;
    public TicoutRegroupScatteredToScreenBorder.Side side;
    public FsmBool overrideHeight;
    public FsmFloat height;

    protected override Ticout CreateTicout()
    {
        return new TicoutStartCinematic
        {
            brainsTakingPart = brainsTakingPart,
            side = side,
            overrideHeight = overrideHeight.Value,
            height = height.Value
        };
    }
}
