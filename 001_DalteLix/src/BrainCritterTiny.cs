/*
 * Brain for a tiny critter. During setup it upgrades the kappa of its linked power when the
 * upgraded version is unlocked. On materialize it subscribes to TinyFacebook and resets its input
 * state, sorting and scale. Selection raises its sorting order. Team members stay when their miome
 * dematerializes, and the destroy and dematerialize paths log when a bucketed or miome-linked tiny
 * is involved.
 */
using System;
using DalteLix.Singleton;
using UnityEngine;

public class BrainCritterTiny : BrainFactoryCandidate
{
    /// <summary>
    /// Casts the base signature, so a serialized signature that is not a SignatureTiny throws when
    /// read.
    /// </summary>
    public SignatureTiny signature => (SignatureTiny)base.signature;

    protected override void setupDelayed()
    {
        base.setupDelayed();

        var power = this.GetPowerByTiny();
        if(power != GameplayFeaturePower.None)
        {
            Debug.Log(getStamp() + " linked to power : " + power + "",this);
            var isUpgradedUnlocked = power.IsUpgradedUnlocked();
            if (isUpgradedUnlocked)
            {
                Debug.Log(getStamp() + " UPGRADED version is unlocked : " + power + "",this);
                power.UpgradeKappa();
            }
        }
    }
    
    public override bool mustDematerializeWithMiome()
    {
        // Tinies in the TinyTeam stay materialized when their miome goes away; all others fall
        // back to the base rule.
        if (Singleton<TinyTeam>.instance.Contains(this))
            return false;
        return base.mustDematerializeWithMiome();
    }

    public override Transform getPivotUiFader()
    {
        return GetCapacityOfType<KappaVisualInfo>().headPivot;
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        TinyFacebook.sub(this);

        controller.SetState<MastaDefaultInput>();
        Appearance?.SetSortingGameplayForeground(false);
        Appearance?.SetSortingOrder(0);
        transform.localScale = Vector3.one;

        BrainUtility.UpgradeIfPossible(this);
    }


    protected override void OnSelected()
    {
        base.OnSelected();

        // A selected tiny draws at order 5, above unselected ones at 0.
        Appearance?.SetSortingOrder(5);
    }

    protected override void OnUnselected()
    {
        base.OnUnselected();

        Appearance?.SetSortingOrder(0);

    }

    protected override void onDestroy()
    {
        base.onDestroy();
        if (IsInBucket)
        {
            Debug.LogError(getStamp() + " : destroying a bucket-ed merlie ? " + name ,this);
            if (Singleton<TinyTeam>.instance.Contains(this))
            {
                Debug.LogError(getStamp() + " : destroying a merlie part of the team ?", this);
            }
        }
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        if (IsMiomeLinked)
        {
            Debug.LogWarning(" ? demat a <b>merlie part of a miome</b>",this);
            Debug.LogWarning("> WHO ? " + stringifyOneLiner(), this);
            Debug.LogWarning("> SUID ? " + serial.GetSUIDBuffered(false), this);
        }

    }

    public void spawnAtSnap(Vector2 coord)
    {
        // The tiny is first placed one unit above coord, so the ground query below reads from that
        // placement; the tiny is then moved to the ground position it returns.
        spawnAt(coord + Vector2.up);
        coord = GetCapacityOfType<KappaCollisionInfo>().RayGroundPosition();
        spawnAt(coord);
    }

    private Action<OrderTiny> orderListeners;

    /// <summary>
    /// The callback runs once, for the next order of type T this tiny receives.
    /// </summary>
    public void waitForOrders<T>(Action<T> onOrder) where T : OrderTiny
    {
        void listener(OrderTiny order)
        {
            if (order is T typed)
            {
                // The listener unsubscribes before the callback runs, so the callback may register
                // a new wait. Orders of other types leave the listener in place, and each call
                // adds its own listener.
                orderListeners -= listener;
                onOrder?.Invoke(typed);
            }
        }
        orderListeners += listener;
    }

    public override string ToString()
    {
        return signature.IdentitySub;
    }

    protected override string getStamp()
    {
        return base.getStamp() + ":" + signature;
    }
}
