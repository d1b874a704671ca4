/*
 * Builds a ticout carrying one power feature, one exploration feature and one village feature to
 * unlock together, each passed as set.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerUnlockFeature : FsmStateTicoutAction
{
    public GameplayFeaturePower featPower;
    public GameplayFeatureExplo featExplo;
    public GameplayFeatureVillage featVillage;

    protected override Ticout CreateTicout()
    {
        return new TicoutUnlockFeature
        {
            featPower = featPower,
            featExplo = featExplo,
            featVillage = featVillage
        };
    }
}
