/*
 * Condition met when the village lantern count reaches the needed number; with maxed set, each
 * check overwrites the needed number with the count of lantern unlock steps.
 */
using UnityEngine;
using DalteLix.Tico;

[System.Serializable]
public class TicondLanternCount : Ticond
{
    public int howManyNeeded;

    [Tooltip("override how many to max")]
    public bool maxed;
    protected override bool Satisfied()
    {
        var lanternCount = GlobalVillageFeatures.Instance.lanternCount;

        if (maxed) {
            howManyNeeded = GuardianData.getLanternRules().unlockSteps.Length;
        }


        if (lanternCount < howManyNeeded)
        {
            TiniesAchievements.log("lantern not maxed " + lanternCount + " / " + howManyNeeded);
            return false;
        }

        return true;
    }
}
