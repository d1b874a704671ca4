/// <summary>
/// Found by overlap (KappaTouchablesFinder) and listed in TinyFacebook.
/// </summary>
public interface ITouchable : IInteractable, ITriggerArea, iTiniesFacebook
{
    InteractableInput ProvideInteractionInfo();
}
