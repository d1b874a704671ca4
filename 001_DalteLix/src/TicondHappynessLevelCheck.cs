/*
 * Condition met when the saved village happiness level reaches the target level. The target comes
 * from the thresholds asset, or falls back to 6 when none is set; a missing save blob fails.
 */
using UnityEngine;
using DalteLix.Tico;

[System.Serializable]
public class TicondHappynessLevelCheck : Ticond {
    public HappinessLevelThresholds happyThresholds;

    private int TargetLevel
    {
        get {
            if (happyThresholds == null) {
                return 6;
            }
            return happyThresholds.GetHappinessLevelQuantity();
        }
    }

    protected override bool Satisfied() {
        VillageHappiness.HappinessSaveData saveState = SaveMgr.SaveRuntime.getBlob<VillageHappiness.HappinessSaveData>();
        if (saveState == null) {
            TiniesAchievements.log("no save blob for happyness");
            return false;
        }

        // Example: with a target of 6, a saved level of 5 fails and a level of 6 or more passes.
        var requiredLively = saveState.currentHappinessLvl < TargetLevel;
        if (requiredLively)
        {
            TiniesAchievements.log("happy.not enought: " + saveState.currentHappinessBar + " / " + TargetLevel);
            return false;
        }
        return true;
    }
}
