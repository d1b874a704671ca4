/*
 * Interaction action that searches with the touchables finder; ProvideInteractableInfo returns
 * null when interaction is not possible, otherwise the found touchable's info.
 */
using UnityEngine;

public class KappaToTouch : KappaToInteract
{
    protected override KappaFinder GetFinder()
    {
        return brain.GetCapacityOfType<KappaTouchablesFinder>();
    }

    public InteractableInput ProvideInteractableInfo()
    {
        if (!CanInteract())
        {
            return null;
        }

        var touchable = GetAvailableTouchable();
        return touchable.ProvideInteractionInfo();
    }

    public ITouchable GetAvailableTouchable()
    {
        return findable as ITouchable;
    }
}
