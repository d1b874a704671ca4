/*
 * Unlocks one village feature and, when a SelectableVillageConstructor exists, refreshes its
 * bottom toolbar. NUN changes nothing.
 */
using DalteLix.Singleton;
using DalteLix.Tico;
using UnityEngine;

[System.Serializable]
public class TicoutUnlockFeatureVillage : Ticout {
	public GameplayFeatureVillage feature;

	public override void Execute(System.Action onDone) {
        if (feature != GameplayFeatureVillage.NUN) {
            GlobalVillageFeatures.Instance.featsVillage.unlock(feature);
            Object.FindAnyObjectByType<SelectableVillageConstructor>()?.refreshBottomToolbar();
		}
        onDone?.Invoke();
	}
}
