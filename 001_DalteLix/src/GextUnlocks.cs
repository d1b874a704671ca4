/*
 * Setup extension that unlocks the configured exploration and village features and injects the
 * startup liflets into the encyclopedia.
 */
using UnityEngine;

public class GextUnlocks
    : AlbeVoetupExtension
    {
        public GameplayFeatureVillage fVillage;
        public GameplayFeatureExplo fExplo;
        public LifletSignatures[] unlockedOnStartup;

        override public void exec()
        {
            // on_starter and nothing act as no-unlock values, so those settings skip the unlock
            // call.
            if (fExplo != GameplayFeatureExplo.on_starter)
                GlobalGameplayFeatures.Instance.featsExplo.unlock(fExplo);
            if (fVillage != GameplayFeatureVillage.nothing)
                GlobalVillageFeatures.Instance.featsVillage.unlock(fVillage);
            if (unlockedOnStartup.Length > 0)
            {
                foreach (var lftUnlock in unlockedOnStartup)
                {
                    Encyclopedia.injectLiflet(lftUnlock);
                }
            }
        }
    }
