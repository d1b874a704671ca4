/*
 * Timeline ear that registers with the selected critter brain's waitForOrders for an OrderTiny.
 * When that callback runs, it sets the order's priority to -1000 and completes.
 * PopcornPortalReactor calls Stop on these ears.
 */
using System;
using UnityEngine;

public partial class TignalEarOrderStoppable : TignalEar
{
    public BrainSelector brainTarget;

    private float _timePressed = -1;

    protected override void Execute(Action onDone)
    {
        var member = brainTarget.Get() as BrainCritterTiny;

        member.waitForOrders<OrderTiny>((order) =>
        {
            order.priority = -1000;
            onDone?.Invoke();
        });
    }

    protected override void Ended()
    {
        _timePressed = -1;

        base.Ended();
    }
}
