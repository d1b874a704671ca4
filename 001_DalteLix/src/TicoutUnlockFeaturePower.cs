/*
 * Unlocks one power feature in the jobs feature set, ignoring NUN, then completes whether or not
 * anything changed.
 */
using System;
using DalteLix.Singleton;
using DalteLix.Tico;

[Serializable]
public class TicoutUnlockFeaturePower : Ticout {
    public GameplayFeaturePower featPower;

    public override void Execute(System.Action onDone) {
        if (featPower != GameplayFeaturePower.NUN) {
            GlobalGameplayFeatures.Instance.featsJobs.unlock(featPower);
        }
        onDone?.Invoke();
    }
}
