/*
 * Order action that builds a TicoutOrderToStopExpressing with no settings.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerOrderToStopExpressing : FsmStateTicoutOrderAction
{
    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToStopExpressing()
        {
        };
    }
}
