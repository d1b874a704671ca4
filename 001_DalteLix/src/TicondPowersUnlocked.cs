using System;
using UnityEngine;
using DalteLix.Tico;
using Object = System.Object;

[System.Serializable]
public class TicondPowersUnlocked : Ticond
{
    public GameplayFeaturePower powers;
    public bool all;
    public bool upgraded;

    protected override bool Satisfied()
    {
        // An empty flag set never passes.
        if (powers == 0) {
            return false;
        }

        // Walks every enum value, including combined ones, that is present in the configured
        // flags.
        foreach (GameplayFeaturePower power in Enum.GetValues(typeof(GameplayFeaturePower)))
        {
            // The zero member is skipped, since any value has every zero flag.
            if (power != 0 && powers.HasFlag(power)) {

                bool unlock;
                if (upgraded)
                {
                    unlock = GlobalGameplayFeatures.Instance.featsJobsUpgraded.isUnlock(power);
                }
                else {
                    unlock = GlobalGameplayFeatures.Instance.featsJobs.isUnlock(power);
                }

                if (!unlock)
                {
                    if (all)
                    {
                        TiniesAchievements.log("(all)LOCKED : " + power);
                        return false;
                    }
                    continue;
                }

                // Outside "all" mode the first unlocked power ends the loop with success; in "all"
                // mode the remaining flags are still checked.
                if (!all)
                {
                    return true;
                }
            }

        }

        // Reached when every checked power was unlocked and "all" is on, or when no checked
        // power was unlocked and "all" is off.
        return all;
    }
}
