/*
 * Builds a TicoutOpenCodex that takes no settings from this action.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerOpenCodex : FsmStateTicoutAction
{
    protected override Ticout CreateTicout()
    {
        return new TicoutOpenCodex()
        {
        };
    }
}
