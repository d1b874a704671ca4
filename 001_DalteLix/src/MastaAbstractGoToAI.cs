/*
 * Composite controller state that walks the brain horizontally to a Transform, with an AutoJumpAI
 * running beside the movement sub-state. Arrival clears onInterruption before invoking
 * onDestinationReached, so leaving the state afterwards reports no interruption. Leaving before
 * arrival invokes onInterruption instead. Both callbacks are dropped on exit, so they must be
 * given again with the next destination.
 */
using System;
using UnityEngine;

public abstract class MastaAbstractGoToAI : MachinaStateComposite
{
    protected MoveHorizontallyToTargetAI moveToTargetAI { get; private set;  }

    private Action onDestinationReached, onInterruption;

    public MastaAbstractGoToAI()
    {
        moveToTargetAI = new MoveHorizontallyToTargetAI();
        moveToTargetAI.resetUmbrella = false;
        // Arrival counts within 0.2 units even if the target keeps moving. Subclasses can change
        // the distance through SetDistanceFromTargetToReach.
        moveToTargetAI.distanceFromTargetToReach = .2f;
        moveToTargetAI.stopEvenIfTargetStillMoving = true;
        moveToTargetAI.onDestinationReached += OnDestinationReached;
        AddSubState(moveToTargetAI);
        AddSubState(new AutoJumpAI());
    }

    public override void OnExit()
    {
        base.OnExit();
        onInterruption?.Invoke();
        onInterruption = onDestinationReached = null;
    }

    protected void SetDistanceFromTargetToReach(float value)
    {
        moveToTargetAI.distanceFromTargetToReach = value;
    }

    public void SetDestination(Transform destination)
    {
        SetDestination(destination, null);
    }

    public void SetDestination(Transform destination, Action onDestinationReached)
    {
        SetDestination(destination, 1f, onDestinationReached);
    }

    public virtual void SetDestination(Transform destination, float maxMotion, Action onDestinationReached)
    {
        SetDestination(destination, maxMotion, onDestinationReached, null);
    }

    public virtual void SetDestination(Transform destination, float maxMotion, Action onDestinationReached, Action onInterruption)
    {
        moveToTargetAI.target = destination;
        moveToTargetAI.maxMotion = maxMotion;
        this.onDestinationReached = onDestinationReached;
        this.onInterruption = onInterruption;
    }

    protected virtual void OnDestinationReached()
    {
        onInterruption = null;
        onDestinationReached?.Invoke();
    }
}
