/*
 * Ticout action that triggers the feedback for the configured gameplay feature power.
 */
using DalteLix.Tico;

public class TicoutMakerCallFeedbackPower : FsmStateTicoutAction
{
    public GameplayFeaturePower power;

    protected override Ticout CreateTicout()
    {
        return new TicoutCallFeedbackPower()
        {
            _power = this.power
        };
    }
}
