/*
 * Lets a brain with a swing capacity hook onto this point, then switches its controller to a rope
 * state chosen by whether the brain is grounded.
 */
using UnityEngine;

public class OisterAttachmentPoint : OisterHookable
{
    public override bool IsSatisfiedBy(BrainBase brain)
    {
        return brain.HasCapacityOfType<KappaToSwing>();
    }

    public override void StartInteraction(BrainBase brain, string actionUid)
    {
        brain.GetCapacityOfType<KappaToSwing>().HookTo(transform);
        if (brain.GetConcreteCapacityOfType<KappaCollisionInfo>().IsGrounded())
            brain.controller.SetState<MastaOnTransitToRopeInput>();
        else
            brain.controller.SetState<MastaOnRopeInput>();
    }
}
