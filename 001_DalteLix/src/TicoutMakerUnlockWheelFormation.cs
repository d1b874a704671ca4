/*
 * Builds a ticout without parameters that unlocks the wheel formation.
 */
using DalteLix.Tico;

public class TicoutMakerUnlockWheelFormation : FsmStateTicoutAction
{
    protected override Ticout CreateTicout()
    {
        return new TicoutUnlockWheelFormation();
    }
}
