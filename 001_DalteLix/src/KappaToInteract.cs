/*
 * Passes an interaction, with an optional action string, to whatever the base finder currently
 * holds if that is an IInteractable; otherwise Interact does nothing.
 */
using UnityEngine;
using VisualInfo = KappaVisualInfo;

public abstract class KappaToInteract : KappaToFind
{
    public void Interact(string action = null)
    {
        var availableInteractable = GetAvailableInteractable();

        if(availableInteractable != null)
        {
            availableInteractable.SolveInteractionInitiatedBy(brain, action);
        }
    }

    public bool CanInteract()
    {
        return HasFoundSomething();
    }

    private IInteractable GetAvailableInteractable()
    {
        return findable as IInteractable;
    }
}
