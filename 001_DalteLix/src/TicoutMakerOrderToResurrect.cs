/*
 * Builds a TicoutOrderToResurrect that carries the Vector2 position read from the FSM variable.
 */
using HutongGames.PlayMaker;

public class TicoutMakerOrderToResurrect : FsmStateTicoutOrderAction
{
    public FsmVector2 position;

    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToResurrect()
        {
            position = position.Value
        };
    }
}
