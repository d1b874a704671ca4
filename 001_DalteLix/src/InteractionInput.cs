/*
 * Turns button and d-pad presses into interactions with whatever the touch capacity currently
 * reports. The input is mapped to that interactable's verb. If the verb exists and is available,
 * and the capacity allows interacting, the verb's action id goes to Interact and the press is
 * consumed.
 */
using UnityEngine.InputSystem;

public class InteractionInput : MachinaState
{
    private KappaToTouch kappaToTouch;

    public override void OnEnter()
    {
        base.OnEnter();
        InitAction(ref kappaToTouch);
    }

    public override bool OnButtonDown(InputButtons buttonType)
    {
        if (base.OnButtonDown(buttonType))
        {
            return true;
        }

        ActionVerb verb = GetAssociatedTo(buttonType);
        return TryToInteractUsing(verb);
    }

    private ActionVerb GetAssociatedTo(InputButtons button)
    {
        return kappaToTouch?.ProvideInteractableInfo()?.getVerb(button);
    }

    public override bool OnDPadDown(InputDPad dPadType)
    {
        if (base.OnDPadDown(dPadType))
        {
            return true;
        }

        ActionVerb verb = GetAssociatedTo(dPadType);
        return TryToInteractUsing(verb);
    }

    private ActionVerb GetAssociatedTo(InputDPad dPadType)
    {
        return kappaToTouch?.ProvideInteractableInfo()?.getVerb(dPadType);
    }

    private bool TryToInteractUsing(ActionVerb verb)
    {
        // Any missing link in the chain leaves the press unhandled, whether that is no capacity,
        // no interactable or no verb for this input.
        if (verb == null || !verb.Available)
        {
            return false;
        }

        if (!CanInteract())
        {
            return false;
        }

        kappaToTouch.Interact(verb.Input.getActionUID());
        return true;
    }

    private bool CanInteract()
    {
        return kappaToTouch?.CanInteract() ?? false;
    }
}
