/*
 * Fluid that drowns swimmers over time. Each brain that can swim gets a timer on entry, and its
 * swim speed falls from startSwimSpeedFactor toward zero as the timer nears timeBeforeDie. The
 * brain is killed when the timer reaches that value. Jump strength and jump count are reduced
 * inside and restored on exit or when the fluid dematerializes.
 */
using System.Collections.Generic;
using UnityEngine;

public class OisterGasoline : OisterFluid
{
    public float timeBeforeDie;
    [Range(0,1)] public float startSwimSpeedFactor;
    [Range(0,1)] public float swimJumpStrenghtFactor;
    public int limitSwimJump;

    private Dictionary<BrainBase, float> timers;
    
    protected override void build()
    {
        base.build();
        timers = new Dictionary<BrainBase, float>();
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        foreach (var brain in timers.Keys)
        {
            ResetBrain(brain);
        }
        timers.Clear();
    }

    protected override bool CanActOn(BrainBase brain)
    {
        return brain.GetConcreteCapacityOfType<KappaToSwim>() != null;
    }

    protected override void OnTargetAdded(BrainBase brain)
    {
        base.OnTargetAdded(brain);
        var kappaToJump = brain.GetConcreteCapacityOfType<KappaToJump>();
        kappaToJump?.SetJumpStrengthFactor(swimJumpStrenghtFactor);
        kappaToJump?.SetMaxJumps(limitSwimJump);
        // Add throws if the brain is already tracked, so entry and exit must stay paired.
        timers.Add(brain, 0f);
    }

    protected override void OnTargetRemoved(BrainBase brain)
    {
        base.OnTargetRemoved(brain);        
        ResetBrain(brain);
        timers.Remove(brain);
    }

    private void ResetBrain(BrainBase brain)
    {
        brain.GetConcreteCapacityOfType<KappaToSwim>().SetSpeedFactor(1f);
        var kappaToJump = brain.GetConcreteCapacityOfType<KappaToJump>();
        kappaToJump?.SetJumpStrengthFactor(1f);
        kappaToJump?.ResetMaxJumps();
    }

    protected override void ActOn(BrainBase brain)
    {
        // The timer counts fixed-step seconds.
        timers[brain] += Time.fixedDeltaTime;
        
        brain.GetConcreteCapacityOfType<KappaToSwim>().SetSpeedFactor(ComputeSpeedFactorOf(brain));

        if (IsDrowned(brain))
        {
            Forget(brain);

            // Forget runs before the god-mode check, so in debug god mode the brain survives but
            // is no longer acted on.
            if (TiniesStatics.IsDebug && DebugUserSettings.isGod()) return;
            BrainUtility.Kill(brain);
        }
    }

    private float ComputeSpeedFactorOf(BrainBase brain)
    {
        // With startSwimSpeedFactor 0.6 and timeBeforeDie 4, after 1 second the factor is 0.45; at
        // 4 seconds or more it is 0.
        var relativeDuration = timers[brain] / timeBeforeDie;
        return Mathf.Clamp01(Mathf.Lerp(startSwimSpeedFactor, 0f, relativeDuration));
    }

    private bool IsDrowned(BrainBase brain)
    {
        return timers[brain] >= timeBeforeDie;
    }
}
