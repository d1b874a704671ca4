/*
 * Order action that builds a TicoutOrderToKillMetaRoutine with no settings.
 */
using HutongGames.PlayMaker;

public class TicoutMakerOrderToKillMetaRoutine : FsmStateTicoutOrderAction
{
    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToKillMetaRoutine();
    }
}
