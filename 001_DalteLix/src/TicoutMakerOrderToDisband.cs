/*
 * Order action that builds a TicoutOrderToDisband with no settings.
 */
using HutongGames.PlayMaker;

public class TicoutMakerOrderToDisband : FsmStateTicoutOrderAction
{
    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToDisband();
    }
}
