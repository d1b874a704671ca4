/*
 * Builds a TicoutOrderToGoToRelative, copying the Vector2 offset that is measured from the brain's
 * destination point.
 */
using HutongGames.PlayMaker;

public class TicoutMakerOrderToGoToRelative : FsmStateTicoutOrderAction
{
    public FsmVector2 relativeToBrainDestinationPoint;

    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToGoToRelative()
        {
            relativeToBrainDestinationPoint = relativeToBrainDestinationPoint.Value,
        };
    }
}
