/*
 * Condition met when each feature field that is set is unlocked in its registry; fields left at
 * zero are ignored, so with all three at zero it is met.
 */
using UnityEngine;
using DalteLix.Tico;

[System.Serializable]
public class TicondHasUnlockFeature : Ticond
{
    public GameplayFeaturePower featPower;
    public GameplayFeatureExplo featExplo;
    public GameplayFeatureVillage featVillage;

    protected sealed override bool Satisfied()
    {
        // Every set field is checked even after one fails; the result is the AND of all of them.
        bool allSat = true;

        if (featPower != 0)
        {
            if (!GlobalGameplayFeatures.Instance.featsJobs.isUnlock(featPower))
            {
                allSat = false;
            }
        }

        if (featExplo != 0)
        {
            if (!GlobalGameplayFeatures.Instance.featsExplo.isUnlock(featExplo))
            {
                allSat = false;
            }
        }
        
        if (featVillage != 0)
        {
            if (!GlobalVillageFeatures.Instance.featsVillage.isUnlock(featVillage))
            {
                allSat = false;
            }
        }

        return allSat;
    }
}
