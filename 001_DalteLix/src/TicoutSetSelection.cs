/*
 * Resolves brainToSelect and, if it is found, makes it the controllable selection on TinySelector
 * and marks it playable. An unresolved selector just completes.
 */
using System;
using DalteLix.Tico;
using DalteLix.Singleton;

[Serializable]
public class TicoutSetSelection : Ticout 
{
    public BrainSelector brainToSelect;

    public override void Execute(System.Action onDone) 
    {
        var selectedBrain = brainToSelect.Get();
        if (selectedBrain != null)
        {
            TinySelector.instance.setControllableSelection(selectedBrain);
            BrainUtility.SetPlayable(selectedBrain, true);
        }

        onDone?.Invoke();
    }
}
