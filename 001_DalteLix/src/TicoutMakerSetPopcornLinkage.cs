/*
 * Builds a TicoutSetPopcornLinkage that takes no settings from this action.
 */
using DalteLix.Tico;

public class TicoutMakerSetPopcornLinkage : FsmStateTicoutAction
{
    protected override Ticout CreateTicout()
    {
        return new TicoutSetPopcornLinkage()
        {

        };
    }
}
