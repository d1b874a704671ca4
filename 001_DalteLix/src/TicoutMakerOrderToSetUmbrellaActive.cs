/*
 * Builds a TicoutOrderToSetUmbrellaActive that carries the bool copied from the FSM variable.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerOrderToSetUmbrellaActive : FsmStateTicoutOrderAction
{
    public FsmBool value;

    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToSetUmbrellaActive()
        {
            value = value.Value
        };
    }
}
