/*
 * Same attachment point, but only brains with the second swing capacity qualify.
 */
using UnityEngine;

public class OisterAttachmentPoint2 : OisterAttachmentPoint
{
    public override bool IsSatisfiedBy(BrainBase brain)
    {
        return brain.HasCapacityOfType<KappaToSwing2>();
    }
}
