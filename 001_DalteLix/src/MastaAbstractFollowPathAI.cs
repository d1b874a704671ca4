/*
 * Composite controller state wrapping one FollowPathAI sub-state, with elevation suppliers allowed
 * by default. On entry it saves itself as the controller state and forwards the sub-state's
 * arrival to the callback given with the path. The shorter SetPath overloads pass max motion 1 and
 * no callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class MastaAbstractFollowPathAI : MachinaStateComposite
{
    private readonly FollowPathAI followPathAI;
    private Action onDestinationReached;

    public MastaAbstractFollowPathAI()
    {
        followPathAI = new FollowPathAI();
        followPathAI.onDestinationReached += OnDestinationReached;
        followPathAI.canUseElevationSuppliers = true;
        AddSubState(followPathAI);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        SaveControllerState(this);
    }

    protected void SetUseOfElevationSuppliersActive(bool value)
    {
        followPathAI.canUseElevationSuppliers = value;
    }

    public void SetPath(IReadOnlyList<Vector2> path)
    {
        SetPath(path, null);
    }

    public void SetPath(IReadOnlyList<Vector2> path, Action onDestinationReached)
    {
        SetPath(path, 1f, onDestinationReached);
    }

    public void SetPath(IReadOnlyList<Vector2> path, float maxMotion, Action onDestinationReached)
    {
        followPathAI.path = path;
        followPathAI.maxMotion = maxMotion;
        // Each call replaces the previous callback, which may be null.
        this.onDestinationReached = onDestinationReached;
    }

    protected virtual void OnDestinationReached()
    {
        this.onDestinationReached?.Invoke();
    }
}
