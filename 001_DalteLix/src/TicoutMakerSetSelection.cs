/*
 * Builds a TicoutSetSelection that carries the selector of the brain to select.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerSetSelection : FsmStateTicoutAction
{
    public BrainSelector brainToSelect;

    protected override Ticout CreateTicout()
    {
        return new TicoutSetSelection()
        {            
            brainToSelect = brainToSelect,
        };
    }
}
