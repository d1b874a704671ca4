/*
 * Builds an order holding the sorting layer name, copied from the FSM string when the order is
 * created.
 */
using HutongGames.PlayMaker;

public class TicoutMakerOrderToChangeSortingLayer : FsmStateTicoutOrderAction
{
    public FsmString sortingLayerName;

    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToChangeSortingLayer()
        {
            sortingLayerName = sortingLayerName.Value
        };
    }
}
