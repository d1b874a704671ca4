/*
 * Returns the serialized interactionInfo both as the ITouchable info and as the sealed
 * interactable input. After base materialization, the object subscribes to TinyFacebook as
 * ITouchable.
 */
using UnityEngine;
public abstract class KappaTouchable : KappaInteractable, ITouchable, IFindable
{
	[SerializeField]
	private InteractableInput interactionInfo;

	Transform IFindable.transform => base.transform;

	InteractableInput ITouchable.ProvideInteractionInfo()
	{
		return interactionInfo;
	}

	protected sealed override InteractableInput GetInteractableInput() 
	{
		return interactionInfo;
	}

	public override void materialize()
    {
		base.materialize();

		TinyFacebook.sub<ITouchable>(this);
 	}
}
