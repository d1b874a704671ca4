/*
 * A grappling-hook spot that is not satisfied by a brain already swinging from it. On selection it
 * scales a range circle to the brain's grappler reach and plays the circle's animation, then
 * rewinds it on unselect. Hook2 also requires the KappaToSwing2 capacity.
 */
using fwp.industries.facebook;
using DalteLix.Animotion;
using UnityEngine;

public class OisterSpottableHook : OisterAbstractSpottable
{
    [Header("Hook Interaction Range Feedback")]
    public Transform circleContainer;
    public ClipAnimotionController circleAnimation;

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        TinyFacebook.sub(this);
    }

    public override bool IsSatisfiedBy(BrainBase brain)
    {
        var swing = brain.GetCapacityOfType<KappaToSwing>();

        // A brain without a swing capacity always satisfies it.
        return swing == null || swing.GetAttachmentPoint() != transform;
    }

    protected override void FoundBySelection(BrainBase brain)
    {
        base.FoundBySelection(brain);

        var grapper = brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataJobGrappler>();
        var reach = grapper.reach;
        // Reach is a radius, so the circle is scaled to its diameter: reach 3 gives 6 by 6.
        circleContainer.localScale = new Vector3(reach * 2, reach * 2, 1);

        circleAnimation.Play();
    }

    protected override void UnfoundBySelection(BrainBase brain)
    {
        base.UnfoundBySelection(brain);

        circleAnimation.Rewind();
    }

}

public class OisterSpottableHook2 : OisterSpottableHook
{
    public override bool IsSatisfiedBy(BrainBase brain)
    {
        return base.IsSatisfiedBy(brain)
            && brain.HasCapacityOfType<KappaToSwing2>();
    }
}
