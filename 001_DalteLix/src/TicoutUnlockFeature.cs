/*
 * Calls setLock with the unlock flag for each of the three feature kinds whose value is not NUN,
 * so one step can touch job, exploration and village features together.
 */
using System;
using DalteLix.Singleton;
using DalteLix.Tico;
using UnityEngine;
using fwp.localizator;

[Serializable]
public class TicoutUnlockFeature : Ticout {
    public GameplayFeaturePower featPower;
    public GameplayFeatureExplo featExplo;
    public GameplayFeatureVillage featVillage;

    private bool unlock = true;

    public override void Execute(Action onDone) {
        // A power feature also logs a note pointing to the dedicated unlock step, but it is still
        // applied.
        if (featPower != GameplayFeaturePower.NUN) {
            TiniesCoreLogs.logInte("please use matching unlock ticout instead");
            GlobalGameplayFeatures.Instance.featsJobs.setLock(featPower, unlock);
        }

        if (featExplo != GameplayFeatureExplo.NUN) {
            Terbosity.flow("feature.unlock", $"explo.unlock?{unlock} : {featExplo}");
            GlobalGameplayFeatures.Instance.featsExplo.setLock(featExplo, unlock);
        }

        if (featVillage != GameplayFeatureVillage.NUN) {
            Terbosity.flow("feature.unlock", $"village.unlock?{unlock} : {featVillage}");
            GlobalVillageFeatures.Instance.featsVillage.setLock(featVillage, unlock);
        }
        
        onDone?.Invoke();
    }
}
