/*
 * Builds a ticout that unlocks a power feature, with flags for the upgraded form and for showing
 * discovery feedback.
 */
using DalteLix.Tico;

public class TicoutMakerUnlockPower : FsmStateTicoutAction
{
    public GameplayFeaturePower featPower;
    public bool upgraded;
    public bool showDiscoveryFeedback;

    protected override Ticout CreateTicout()
    {
        return new TicoutUnlockPower
        {
            featPower = featPower,
            upgraded = upgraded,
            showDiscoveryFeedback = showDiscoveryFeedback
        };
    }
}
