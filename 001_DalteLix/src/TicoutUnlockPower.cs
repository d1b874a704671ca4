/*
 * Ticout that unlocks a gameplay power in the GlobalGameplayFeatures tables, or its upgraded form
 * when upgraded is set, and shows the matching discovery feedback. The none power only completes.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutUnlockPower : Ticout
{
    public GameplayFeaturePower featPower;
    public bool upgraded;
    public bool showDiscoveryFeedback;

    public override void Execute(Action onDone)
    {
        if(featPower == GameplayFeaturePower.none)
        {
        }
        else 
        {
            if (!upgraded)
            {
                // Feedback appears only on the first unlock; a power that is already unlocked logs
                // a warning and changes nothing.
                if (!GlobalGameplayFeatures.Instance.featsJobs.isUnlock(featPower)) {
                    GlobalGameplayFeatures.Instance.featsJobs.setLock(featPower, true);
                    CommonUiMgr.instance.discoveryFeedback.callPowerDiscovery(featPower);
                }
                else
                {
                    Debug.LogWarning(featPower.ToString() + ".upgraded : ALREADY UNLOCKED");
                }
            }
            else
            {
                // The upgraded path checks and writes the featsJobsUpgraded table, which is
                // separate from featsJobs.
                if (!GlobalGameplayFeatures.Instance.featsJobsUpgraded.isUnlock(featPower))
                {
                    GlobalGameplayFeatures.Instance.featsJobsUpgraded.setLock(featPower, true);
                    CommonUiMgr.instance.discoveryFeedback.callPowerUpgrade(featPower);
                }
                else
                {
                    Debug.LogWarning(featPower.ToString() + ".normal : ALREADY UNLOCKED");
                }
            }

        }

        onDone?.Invoke();
    }
}
