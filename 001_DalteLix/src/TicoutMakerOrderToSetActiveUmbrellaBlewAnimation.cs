/*
 * Builds an umbrella animation order that carries two flags copied from the FSM: value, which
 * switches the animation on or off, and forceUmbrellaOpening.
 */
using HutongGames.PlayMaker;

public class TicoutMakerOrderToSetActiveUmbrellaBlewAnimation : FsmStateTicoutOrderAction
{
    public FsmBool value;
    public FsmBool forceUmbrellaOpening;

    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToSetActiveUmbrellaBlewAnimation()
        {
            value = value.Value,
            forceUmbrellaOpening = forceUmbrellaOpening.Value
        };
    }
}
