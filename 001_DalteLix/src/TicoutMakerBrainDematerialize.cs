/*
 * Ticout action that dematerializes the brain picked by the target selector.
 */
using DalteLix.Tico;

public class TicoutMakerBrainDematerialize : FsmStateTicoutAction
{
    public BrainSelector target;

    protected override Ticout CreateTicout()
    {
        return new TicoutBrainDematerialize() { target = this.target };
    }
}
