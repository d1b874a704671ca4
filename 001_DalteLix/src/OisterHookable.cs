/*
 * Base for hook targets: registers itself with TinyFacebook on materialize and offers the input
 * prompt serialized on it.
 */
using UnityEngine;
using fwp.industries;

public abstract class OisterHookable : OisterInteractable
{
    [SerializeField] private InteractableInput inputInteraction;
    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        TinyFacebook.sub<OisterHookable>(this);
    }
    protected override InteractableInput SolveInteractableInput() => inputInteraction;
}
