/*
 * Base for the logic that decides presence and side for a ZonePortal. A crosser is a candidate
 * when its pivot is closer to the portal origin than portal size times the influence factor.
 * solveLocalProjection gives the pivot in the portal's unscaled local frame, mirrored on x when
 * the portal is an inverted ZonePortalInvert.
 */
using UnityEngine;

public abstract class ZonePortalModule
{
    protected ZonePortal zone;
    protected ZonePortalInvert zoneInvert;

    protected Transform zoneTr => zone.transform;

    public bool inverted => zoneInvert != null && zoneInvert.invert;

    public ZonePortalModule(ZonePortal portal)
    {
        zone = portal;
        zoneInvert = zone as ZonePortalInvert;
    }

    public bool useInvert() => zoneInvert != null;

    public abstract float getPortalSize();
    protected virtual float getInfluenceSizeFactor() => zone.influenceRatio;

    /// <summary>
    /// For example, portal size 3 with factor 2 gives an influence radius of 6.
    /// </summary>
    protected float getInfluenceSize() => getPortalSize() * getInfluenceSizeFactor();

    public virtual bool solvePresenceValidity(iZoneCrosser crosser)
    {
        return crosser != null && isWithinInfluence(crosser);
    }

    bool isWithinInfluence(iZoneCrosser selection)
    {
        return Vector2.Distance(selection.getCrawlerPivot().position, zoneTr.position) < getInfluenceSize();
    }

    public Vector2 solveLocalProjection(iZoneCrosser selection)
    {
        Vector3 target = selection.getCrawlerPivot().position;
        // The depth is aligned with the portal so only the planar offset drives the projection.
        target.z = zoneTr.position.z;

        Vector2 localPosition = zoneTr.InverseTransformPointUnscaled(target);
        if (zone.Verbosity)
        {
            Debug.DrawLine(zoneTr.position, target, Color.green, 0.22f);
            Debug.DrawLine(zoneTr.position, zoneTr.position + (Vector3)localPosition, Color.red, 0.22f);
        }
        if (inverted)
        {
            // Mirroring x swaps which side counts as in for the gate's tests.
            localPosition.x *= -1;
        }

        return localPosition;
    }

    public abstract bool evalCross(iZoneCrosser crosser);
    public abstract bool getSide(iZoneCrosser crosser);

    public virtual void drawGizSelec()
    {
    }
}
