/*
 * The timeline is empty; the work happens on feature unlock, which unlocks village coloring, runs
 * the serialized hint and plays the village feature jingle.
 */
using System.Collections;
using UnityEngine;

public class OisterActivityPainting : OisterActivityBuilding
{
    [SerializeField]
    TicoutCallHintCardboard ticoutCallHint;

    protected override IEnumerator ExecBuildingActivity()
    {
        yield return null;
    }

    protected override void onFeatureUnlocked()
    {
        base.onFeatureUnlocked();
        GlobalVillageFeatures.Instance.featsVillage.unlock(GameplayFeatureVillage.villageColoring);
        ticoutCallHint.Execute();
        FmodWrapper.sfx_jingles_village_feature();
    }
}
