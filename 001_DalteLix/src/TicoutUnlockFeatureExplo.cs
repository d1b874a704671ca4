/*
 * Unlocks one exploration feature through featsExplo.unlock, skipping NUN, then completes in every
 * case.
 */
using DalteLix.Singleton;
using DalteLix.Tico;

[System.Serializable]
public class TicoutUnlockFeatureExplo : Ticout {
	public GameplayFeatureExplo feature;

	public override void Execute(System.Action onDone) {
        if (feature != GameplayFeatureExplo.NUN) {
            GlobalGameplayFeatures.Instance.featsExplo.unlock(feature);
		}
        onDone?.Invoke();
	}
}
