/*
 * Applies the inspector-set startup visual state to its appearance during setup.
 */
using UnityEngine;

public class OisterVisualStates : OisterBase
{
    public string startupState;
    protected override void setupInternal()
    {
        base.setupInternal();
        swapState(startupState);
    }

    private void swapState(string newState)
    {
        bool swap = Appearance.toggleVisualState(newState);
    }
}
