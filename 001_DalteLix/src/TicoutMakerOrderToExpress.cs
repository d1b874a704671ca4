/*
 * Reads the Phyla value from the FSM, runs its sanityCheck, then wraps it with the duration float
 * in a TicoutOrderToExpress.
 */
using HutongGames.PlayMaker;
using DalteLix.Phyla;

public class TicoutMakerOrderToExpress : FsmStateTicoutOrderAction
{
    public FsmPhyla toExpress;
    public FsmFloat duration;

    protected override TicoutOrder CreateOrder()
    {
        Phyla phyla = toExpress.Value;
        // The check runs before the order is built, so it sees the same value the order will
        // carry.
        phyla.sanityCheck();
        return new TicoutOrderToExpress
        {
            toExpress = phyla,
            duration = duration.Value
        };
    }
}
