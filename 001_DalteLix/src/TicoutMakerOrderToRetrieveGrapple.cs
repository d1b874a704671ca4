/*
 * Order action that builds a TicoutOrderToRetrieveGrapple with no settings.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerOrderToRetrieveGrapple : FsmStateTicoutOrderAction
{
    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToRetrieveGrapple();
    }
}
