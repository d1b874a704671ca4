/*
 * Liquid that affects only brains with a submergence capacity. It tells each brain when it enters
 * or leaves and which surface height applies: the top of the world bounding box if one exists,
 * otherwise the visual surface line.
 */
using DalteLix.Factory;
using UnityEngine;

public class OisterFluid : OisterLiquid
{
    public FluidSurfaceVisual visualSurface;
    
    public float fluidY => Bbox != null ? ((BoundingBoxBounds)Bbox).bbWorld.max.y : visualSurface.surfaceLineWorldY;
    protected override bool CanActOn(BrainBase brain)
    {
        return brain.GetConcreteCapacityOfType<KappaSubmergenceInfo>() != null;
    }

    protected override void ActOn(BrainBase brain)
    {
    }

    protected override void OnTargetAdded(BrainBase brain)
    {
        base.OnTargetAdded(brain);
        var submergenceInfo = brain.GetConcreteCapacityOfType<KappaSubmergenceInfo>();
        submergenceInfo.EnterBoundedFluid();
        submergenceInfo.AddSurface(fluidY);
    }

    protected override void OnTargetRemoved(BrainBase brain)
    {
        base.OnTargetRemoved(brain);      
        var submergenceInfo = brain.GetConcreteCapacityOfType<KappaSubmergenceInfo>();
        // Exit reverses the entry steps and passes the same fluidY, so the matching surface is
        // removed.
        submergenceInfo.RemoveSurface(fluidY);
        submergenceInfo.ExitBoundedFluid();
    }
}
