/*
 * Builds a condition from one power feature, one exploration feature and one village feature, each
 * passed through unchanged; it is created once, on first entry.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

[ActionCategory("Ticond Maker")]
public class TicondMakerHasUnlockFeature : FsmStateTicondAction
{
	public GameplayFeaturePower featPower;
	public GameplayFeatureExplo featExplo;
	public GameplayFeatureVillage featVillage;

	protected override Ticond CreateTicond()
	{
		return new TicondHasUnlockFeature()
		{
			featPower = featPower,
			featExplo = featExplo,
			featVillage = featVillage,
		};
	}

}
