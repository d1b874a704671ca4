/*
 * Order action that builds a TicoutOrderToStopLooking with no settings.
 */
using HutongGames.PlayMaker;

public class TicoutMakerOrderToStopLooking : FsmStateTicoutOrderAction
{
    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToStopLooking();
    }
}
