/*
 * Builds a ticout without parameters that unlocks recruitment as an FSM action.
 */
using DalteLix.Tico;

public class TicoutMakerUnlockRecruitment : FsmStateTicoutAction
{
    protected override Ticout CreateTicout()
    {
        return new TicoutUnlockRecruitment();
    }
}
