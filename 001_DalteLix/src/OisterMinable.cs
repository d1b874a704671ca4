/*
 * Base for minable targets, registered with TinyFacebook on materialize and offering no input
 * prompt.
 */
using UnityEngine;

public abstract class OisterMinable : OisterTriggerAreaInteractable
{
    protected override void reactMaterialize() { base.reactMaterialize(); TinyFacebook.sub<OisterMinable>(this); }
    protected override InteractableInput SolveInteractableInput() => null;
}
