/*
 * A go-to order whose destination is known right away. The move base runs first, then the sandbox
 * walks the brain to the subclass's destination. Recycling is off by default, so inspector
 * transforms are kept.
 */
using DalteLix.Tico;
using UnityEngine;

public abstract class TicoutOrderToGoToAbstract : TicoutOrderToGoToSandbox
{
    protected abstract Transform GetDestination(BrainBase brain);

    protected sealed override void OrderTo(BrainBase brain, System.Action onDone)
    {
        base.OrderTo(brain, onDone);

        Transform destination = GetDestination(brain);

        OrderToGoTo(brain, destination, DestinationIsRecyclabe(), onDone);
    }

    protected virtual bool DestinationIsRecyclabe()
    {
        return false;
    }

}
