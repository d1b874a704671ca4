/*
 * Builds a ticout without parameters that unlocks the stack formation.
 */
using DalteLix.Tico;

public class TicoutMakerUnlockStackFormation : FsmStateTicoutAction
{
    protected override Ticout CreateTicout()
    {
        return new TicoutUnlockStackFormation();
    }
}
