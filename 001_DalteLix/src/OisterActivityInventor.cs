/*
 * Inventor building that unlocks power upgrades: it asks for attention when a locked power has
 * everything needed, shows the fossil radar hint while selected nearby, and its activity plays a
 * crafting sequence, unlocks the power and waits for the player to close the prompt hint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// the basic one make you ahve fun
public class OisterActivityInventor : OisterActivityBuilding
{
    [SerializeField]
    ParticleSystem craftingVfx = null;

    protected override bool EvalMustExpress()
    {
        if (getAvailablePowerUpgToUnlock() != GameplayFeaturePower.none) { return (true); }
        return base.EvalMustExpress();
    }

    /// <summary>
    /// Returns the first locked power that has everything to unlock, in list order, or none when
    /// nothing qualifies or no guardian data exists.
    /// </summary>
    GameplayFeaturePower getAvailablePowerUpgToUnlock()
    {
        if (GuardianData.Instance == null) { return (GameplayFeaturePower.none); }
        foreach (var spow in GuardianData.Instance.powers.powersV2)
        {
            if (spow.IsUnlocked) { continue; }
            if (spow.HasEverythingToUnlock) { return (spow.power); }
        }

        return (GameplayFeaturePower.none);

    }
    /// <summary>
    /// False without guardian data, and also as soon as any power is still locked.
    /// </summary>
    bool AllUnlocked
    {
        get
        {
            if (GuardianData.Instance == null) { return (false); }
            foreach (var spow in GuardianData.Instance.powers.powersV2)
            {
                if (!spow.IsUnlocked) { return (false); }
            }

            return (true);
        }
    }

    protected override void FoundBySelection(BrainBase brain)
    {
        base.FoundBySelection(brain);

        CommonUiMgr.instance.fossilRadar.DisplayNearInventor();
    }
    protected override void UnfoundBySelection(BrainBase brain)
    {
        base.UnfoundBySelection(brain);
        CommonUiMgr.instance.fossilRadar.HideNearInventor();
    }

    protected override IEnumerator ExecBuildingActivity()
    {
        var power2unlock = getAvailablePowerUpgToUnlock();
        // The power is fetched again at start; with none available the activity ends without
        // effects.
        if (power2unlock == GameplayFeaturePower.none) { yield break; }

        craftingVfx.Play();
        // The landlord plays its doing animation for three seconds under the crafting effect.
        Landlord.Appearance.SetBool("doing", true);
        yield return (new WaitForSeconds(3f));

        Landlord.Appearance.SetBool("doing", false);
        // The unlock is saved before the feedback, followed by a five-second pause.
        SaveViewEvents.setPowerUpgUnlock(power2unlock);
        CommonUiMgr.instance.discoveryFeedback.callPowerUpgrade(power2unlock);
        yield return (new WaitForSeconds(5f));

        var isRoutinefinished = false;
        // The hint named "prompt_" plus the power opens, and the routine ends only when its
        // callback sets the flag.
        CommonUiMgr.instance.hints.getHint("prompt_" + power2unlock).OpenValid(() => { isRoutinefinished = true; }, 1f); // suggest to open 

        yield return (new WaitUntil(() => { return (isRoutinefinished); }));
    }

    public override string stringify()
    {
        var str = base.stringify();

        var powerToUnlock = getAvailablePowerUpgToUnlock();
        if (powerToUnlock == GameplayFeaturePower.none)
        {
            str += "\nPOWER TO UNLOCK -NONE-";
        }
        else
        {
            str += "\nPOWER TO UNLOCK -AVAILABLE- : " + powerToUnlock;
        }
        return (str);
    }
}
