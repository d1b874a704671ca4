/*
 * Visual condition that compares the saved lantern threshold count with the buildings required by
 * the rule for the current lantern step. Satisfied caches both numbers, and the visual fraction
 * and stringify show those cached values.
 */
using System;
using UnityEngine;

[Serializable]
public class TicondLanternAvailability : TicondVisual
{
    private int buffCount;
    private int buffRequired;

    public DataLanternUnlocks UnlockRules
    {
        get {
            return GuardianData.getLanternRules();
        }
    }
    
    uint LanternStep {  get => GlobalVillageFeatures.Instance.lanternCount; }

    uint CurrentCount {
        get {
            return SaveViewEvents.LanternThresholdCount;
        }
    }
    uint CurrentNeeded { 
        get {
            var rules = UnlockRules;
            if (rules.unlockSteps.Length == 0) {
                // With no steps defined, the requirement falls back to 99.
                return 99;
            }

            // The step is clamped to the last rule: with 3 steps and a lantern count of 5, index 2
            // is used.
            var safeStep = (int)Mathf.Min(LanternStep, rules.unlockSteps.Length - 1);
            return rules.unlockSteps[safeStep].numBuildingsToUnlockStep;
        }
    }

    protected override bool Satisfied()
    {
        buffRequired = (int)CurrentNeeded;
        buffCount = (int)CurrentCount;

        return buffCount >= buffRequired;
    }

    protected override Transform BuildVisual(TicondVisualBuilder builder)
    {
        return builder.Init().SetSize(DEFAULT_VISUAL_SIZE).AddFrame().AddFraction(buffCount, buffRequired).Get();
    }

    public override string stringify()
    {
        return base.stringify()+ " required?"+ buffRequired + " count?" + buffCount;
    }
}
