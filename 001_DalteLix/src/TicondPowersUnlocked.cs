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
            // A zero member, if the enum defines one, also matches here, since any value has every
            // zero flag.
            if (powers.HasFlag(power)) {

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

                // The first unlocked power ends the loop with success, so in "all" mode only the
                // locked ones before it were checked.
                return true;
            }

        }

        // Reached when no checked power was unlocked and "all" is off.
        return true;
    }
}
