/*
 * Adds mining on top of KappaToWork. Targets come from the minables finder. GetToWork fails only
 * when a required pickaxe is unavailable. Otherwise it fires the "pickaxe" trigger, or, if the
 * animator has no such trigger, calls OnPickaxeHit at once. OnPickaxeHit plays the impact sound
 * and then interacts if interaction is still possible.
 */
using FMODUnity;
using static FmodWrapper;
using UnityEngine;

public class KappaToMine : KappaToWork
{
    public bool pickaxeRequired = false;
    private KappaPickaxeProxy pickaxe;
    private KappaEmitterBridge emitter;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        // When no pickaxe is required the field stays null, and PickaxeIsAvailableOrNotNeeded
        // treats null as available.
        if (pickaxeRequired)
        {
            pickaxe = brain.GetConcreteCapacityOfType<KappaPickaxeProxy>();
        }

        emitter = brain.GetConcreteCapacityOfType<KappaEmitterBridge>();
    }

    protected override KappaFinder GetFinder()
    {
        return brain.GetConcreteCapacityOfType<KappaMinablesFinder>();
    }

    public override bool GetToWork()
    {
        if (!PickaxeIsAvailableOrNotNeeded())
            return false;

        if (HasAnimation())
        {
            LaunchPickaxeAnimation();
        }
        else
        {
            OnPickaxeHit();
        }

        return true;
    }

    private bool PickaxeIsAvailableOrNotNeeded()
    {
        // A null pickaxe yields true through the null-coalescing fallback.
        return pickaxe?.IsAvailable() ?? true;
    }
    
    private bool HasAnimation()
    {
        return Appearance.TriggerExists("pickaxe");
    }

    private void LaunchPickaxeAnimation()
    {
        Appearance.SetTrigger("pickaxe");
    }

    public void OnPickaxeHit()
    {
        PlaySound();

        if (CanInteract())
        {
            Interact(null);
        }
    }

    private void PlaySound()
    {
        StudioEventEmitter pickaxeEmitter = emitter?.getEmitterContains("pickaxe");
        if (pickaxeEmitter == null)
            return;

        Wrapper.playSpecificEmitter(pickaxeEmitter, "");
        // PickaxeImpact is 1 when the hit can interact and 0 otherwise, so the same event sounds
        // different for hits that do nothing.
        FmodTrackerEmitterParameter.setEmitterParamFloat(pickaxeEmitter, "PickaxeImpact", CanInteract() ? 1.0f : 0.0f);
    }

    private OisterMinable GetTargetedMinable()
    {
        return findable as OisterMinable;
    }
}

/// <summary>
/// Declares no members, so it behaves exactly like KappaToMine.
/// </summary>
public class KappaToMine2 : KappaToMine
{
}
