/*
 * Builds a TicoutOrderToSetColor with the Color read from the FSM variable.
 */
using HutongGames.PlayMaker;

public class TicoutMakerOrderToSetColor : FsmStateTicoutOrderAction
{
    public FsmColor color;

    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToSetColor()
        {
            color = color.Value
        };
    }
}
