/*
 * Keeps the controllable selection off excluded brains. If the current selection matches any brain
 * resolved from brainsToExclude, the nearest non-excluded team member is selected instead. It
 * completes whether or not a replacement is found.
 */
using System;
using System.Linq;
using DalteLix.Singleton;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutFilterSelection : Ticout {
    public BrainSelector[] brainsToExclude;
    public override void Execute(Action onDone) {
        var currentSelection = TinySelector.instance.getFromControllablesQueue<BrainBase>();
        if ( !IsFiltered(currentSelection) ) {
            onDone?.Invoke();
            return;
        } 

        // Candidates are ordered by 2D distance from the current selection. For example, members 3
        // and 7 units away give the one at 3. FirstOrDefault returns null when every member is
        // excluded.
        var newSelection = Singleton<TinyTeam>.instance            
            .Where( (brain) => !IsFiltered(brain))
            .OrderBy(brain=> Vector2.Distance(currentSelection.transform.position,brain.transform.position))
            .FirstOrDefault();
        if ( newSelection != null )
            TinySelector.instance.setControllableSelection(newSelection);
        onDone?.Invoke();
    }

    /// <summary>
    /// Compares by reference against each selector's resolved brain, and re-resolves every selector
    /// on each call.
    /// </summary>
    bool IsFiltered(BrainBase brain) {
        foreach ( var brainSelector in brainsToExclude ) {
            if ( brain == brainSelector.Get() )
                return true;
        }
        return false;
    }
}
