/*
 * Builds a recruit order whose call reach defaults to 20 and whose silently flag defaults to true;
 * both are copied when the order is created.
 */
using HutongGames.PlayMaker;

public class TicoutMakerOrderToRecruit : FsmStateTicoutOrderAction
{
    public FsmFloat callReach = 20;
    public FsmBool silently = true;

    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToRecruit()
        {
            callReach = callReach.Value,
            silently = silently.Value,
        };
    }
}
