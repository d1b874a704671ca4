/*
 * Builds a TicoutOrderToSetPlayable with the bool copied from the FSM variable.
 */
using HutongGames.PlayMaker;

public class TicoutMakerOrderToSetPlayable : FsmStateTicoutOrderAction
{
    public FsmBool value;

    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToSetPlayable()
        {
            value = value.Value
        };
    }
}
