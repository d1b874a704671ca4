/*
 * Builds an order that fires the Animator trigger named by the FSM string.
 */
using HutongGames.PlayMaker;

public class TicoutMakerOrderToSetAnimatorTrigger : FsmStateTicoutOrderAction
{
    public FsmString parameter;

    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToSetAnimatorTrigger()
        {
            parameter = parameter.Value,
        };
    }
}
