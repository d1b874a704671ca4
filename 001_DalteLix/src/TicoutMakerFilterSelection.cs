/*
 * Builds a TicoutFilterSelection that holds the brain selectors to exclude; the array is shared by
 * reference.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerFilterSelection : FsmStateTicoutAction
{
    public BrainSelector[] brainsToExclude;

    protected override Ticout CreateTicout()
    {
        return new TicoutFilterSelection()
        {            
            brainsToExclude = brainsToExclude,            
        };
    }
}
