/*
 * Order action that builds a TicoutOrderToFollowTiny with the brain selected to be followed.
 */
using HutongGames.PlayMaker;

public class TicoutMakerOrderToFollowTiny : FsmStateTicoutOrderAction
{
    public BrainSelector brainToFollow;

    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToFollowTiny()
        {
            brainToFollow = brainToFollow
        };
    }
}
