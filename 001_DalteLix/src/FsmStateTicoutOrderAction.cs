/*
 * Specializes the ticout action for orders. CreateTicout asks the subclass for a TicoutOrder, logs
 * its type, and copies the shared brain, flip override and flip settings onto it before it runs.
 */
using HutongGames.PlayMaker;

using DalteLix.Tico;

public abstract class FsmStateTicoutOrderAction : FsmStateTicoutAction
{
    public BrainSelector brainToOrder;
    public FsmBool overrideFlip;
    public TicoutOrder.Flip flip;

    protected abstract TicoutOrder CreateOrder();
    protected sealed override Ticout CreateTicout()
    {
        TicoutOrder order = this.CreateOrder();

        log("ticout.order<" + order.GetType() + ">");
        // common fields
        order.brainToOrder = this.brainToOrder;
        order.overrideFlip = this.overrideFlip.Value;
        order.flip = this.flip;

        return order;
    }
}
