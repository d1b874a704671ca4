/*
 * Order action that builds a TicoutOrderToQuitGroup with no settings.
 */
using HutongGames.PlayMaker;

public class TicoutMakerOrderToQuitGroup : FsmStateTicoutOrderAction
{
    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToQuitGroup();
    }
}
