/*
 * Builds a ticout that unlocks one village feature, passed through as its feature field.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerUnlockFeatureVillage : FsmStateTicoutAction
{
    public GameplayFeatureVillage featVillage;

    protected override Ticout CreateTicout()
    {
        return new TicoutUnlockFeatureVillage
        {
            feature = featVillage
        };
    }
}
