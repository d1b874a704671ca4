/*
 * Builds a TicoutDematerializes that gets the same targets array reference, not a copy of it.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerDematerializes : FsmStateTicoutAction
{
    public TiniesMiomeObject[] targets;
    protected override Ticout CreateTicout()
    {
        return new TicoutDematerializes()
        {
            targets = targets
        };
    }
}
