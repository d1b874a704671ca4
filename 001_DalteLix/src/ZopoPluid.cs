/*
 * A fluid zone that updates a crossing KappaNavigator's submergence capability. Crossing in enters
 * the fluid and cleans melasse and mud dirt, and crossing out exits the fluid. Tracking presence
 * adds or removes this zone's surface height. Crossers that are not navigators, or have no brain,
 * are ignored.
 */
using UnityEngine;
using DalteLix.Tico;

public class ZopoPluid : ZonePortalInvert
{
    public FluidSurfaceVisual surface;

    /// <summary>
    /// Half-width comes from localScale.y: at x = 10 with scale y = 3, the surface spans 7 to 13.
    /// </summary>
    public float surfaceXLeft => transform.position.x - transform.localScale.y;
    public float surfaceXRight => transform.position.x + transform.localScale.y;
    public float surfaceY => transform.position.y;

    protected override void build()
    {
        base.build();
        optinTeamCheck();
    }
    protected override bool IsCrossOnTracking() => false;

    /// <summary>
    /// Unlike other portals, the base reaction is not called here or in reactCrossOut.
    /// </summary>
    protected override void reactCrossIn(iZoneCrosser crosser)
    {
        BrainBase brain = (crosser as KappaNavigator)?.brain;
        if (brain == null) return;
        brain.GetConcreteCapacityOfType<KappaSubmergenceInfo>()?.EnterFluid();
        brain.GetConcreteCapacityOfType<KappaDirtyMelasse>()?.CleanUp();
        brain.GetConcreteCapacityOfType<KappaDirtyMud>()?.CleanUp();
    }
    protected override void reactCrossOut(iZoneCrosser crosser)
    {
        BrainBase brain = (crosser as KappaNavigator)?.brain;
        if (brain == null) return;
        brain.GetConcreteCapacityOfType<KappaSubmergenceInfo>()?.ExitFluid();
    }

    protected override void onTrackingCrosser(iZoneCrosser crosser, bool presence)
    {
        base.onTrackingCrosser(crosser, presence);
        BrainBase brain = (crosser as KappaNavigator)?.brain;
        if (brain == null) return;
        KappaSubmergenceInfo kappa = brain.GetConcreteCapacityOfType<KappaSubmergenceInfo>();
        // Add and remove both use the transform's current Y, so the zone must not move between
        // them for removal to match.
        if (presence)
        {
            if (kappa != null) kappa.AddSurface(surfaceY);
            return;
        }
        kappa?.RemoveSurface(surfaceY);
    }
}
