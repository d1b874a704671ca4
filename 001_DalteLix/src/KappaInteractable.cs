/*
 * Adds an interaction prompt to findable objects. The input from GetInteractableInput is cached in
 * EarlyInit, shown at uiPosition when a brain finds the object by selection, and hidden when that
 * selection ends.
 */
using UnityEngine;

public abstract class KappaInteractable : KappaFindable, IInteractable, IFindable
{
	[SerializeField]
	private Transform uiPosition;

	private InteractableInput input;

	protected abstract InteractableInput GetInteractableInput();

	Transform IFindable.transform => base.transform;

	public override void EarlyInit()
	{
		base.EarlyInit();
		input = GetInteractableInput();
	}

	public override void dematerialize()
    {
        base.dematerialize();
		input.toggleAvailability(true);
    }

	protected virtual bool HasInteractivity()
	{
		return true;
	}

	protected override void FoundBySelection(BrainBase brain)
	{
		if(!HasInteractivity())
			return;

		// Without a uiPosition nothing is shown, but UnfoundBySelection still calls hide.
		if(uiPosition != null)
			input.showAt(uiPosition);
	}

	protected override void UnfoundBySelection(BrainBase brain)
	{
		input.hide();
	}

	public abstract void SolveInteractionInitiatedBy(BrainBase brain, string action);
}
