/*
 * Condition met when the saved village happiness blob exists and its current happiness bar is
 * above zero; the values read are written to the achievements log.
 */
using UnityEngine;
using DalteLix.Tico;

[System.Serializable]
public class TicondAnyHappynessProgress : Ticond {

    protected override bool Satisfied() {
        VillageHappiness.HappinessSaveData saveState = SaveMgr.SaveRuntime.getBlob<VillageHappiness.HappinessSaveData>();
        if (saveState == null) {
            TiniesAchievements.log("happy:-none-");
            return false;
        }
        TiniesAchievements.log("happy.progress | bar:" + saveState.currentHappinessBar + " | lvl:" + saveState.currentHappinessLvl);
        // A bar at zero or below fails whatever the level is; the level is only logged.
        if (saveState.currentHappinessBar <= 0)
        {
            TiniesAchievements.log("happy.progress.bar ? 0");
            return false;
        }
        return true;
    }
}
