/*
 * Builds an order that sets the named Animator bool parameter to the given value, both copied from
 * the FSM variables.
 */
using HutongGames.PlayMaker;

public class TicoutMakerOrderToSetAnimatorBool : FsmStateTicoutOrderAction
{
    public FsmString parameter;
    public FsmBool value;

    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToSetAnimatorBool()
        {
            parameter = parameter.Value,
            value = value.Value
        };
    }
}
