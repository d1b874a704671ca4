/// <summary>
/// A findable that resolves an interaction a brain starts with a named action.
/// </summary>
public interface IInteractable : IFindable
{
    void SolveInteractionInitiatedBy(BrainBase brain, string action);
}
