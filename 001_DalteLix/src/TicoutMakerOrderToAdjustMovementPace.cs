/*
 * Order action that builds a TicoutOrderToAdjustMovementPace, which carries the
 * highestReachablePace value chosen in the inspector.
 */
using HutongGames.PlayMaker;

public class TicoutMakerOrderToAdjustMovementPace : FsmStateTicoutOrderAction
{
    public MovementPace highestReachablePace;

    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToAdjustMovementPace()
        {
            highestReachablePace = highestReachablePace
        };
    }
}
