/*
 * Portal module for gate portals. The side comes from the crosser's position in the portal's local
 * frame, where positive x counts as in. Presence also requires the pivot to lie less than one
 * local unit from the gate's origin along local y. The portal size is the local y scale.
 */
using UnityEngine;

/// <summary>
/// ZonePortalGate has its arrow presence as builtin logic
/// </summary>
public class ZPMGate : ZonePortalModule
{
    public ZPMGate(ZonePortal portal) : base(portal)
    {
    }

    public override float getPortalSize() => zoneTr.localScale.y;

    public override bool evalCross(iZoneCrosser crosser)
    {
        return solveLocalProjection(crosser).x > 0;
    }

    public override bool solvePresenceValidity(iZoneCrosser crosser)
    {
        return base.solvePresenceValidity(crosser) && checkHeightValidity(crosser.getCrawlerPivot().position);
    }

    bool checkHeightValidity(Vector2 frame)
    {
        // The point is converted with the scaled InverseTransformPoint, so the one-unit band is
        // measured in local scaled units.
        return Mathf.Abs(zoneTr.InverseTransformPoint(frame).y) < 1f;
    }

    public override bool getSide(iZoneCrosser crosser)
    {
        // Mathf.Sign returns 1 for 0, so an x of exactly 0 counts as in here, whereas evalCross (>
        // 0) reports out.
        return Mathf.Sign(solveLocalProjection(crosser).x) > 0;
    }
}
