/*
 * Portal module for box portals. A crosser counts as inside when its pivot lies within the
 * portal's bounding box, and the portal size is that box's size magnitude.
 */
using UnityEngine;

/// <summary>
/// ZonePortalBox has its box presence as builtin logic
/// </summary>
public class ZPMBox : ZonePortalModule
{
    public ZPMBox(ZonePortal portal) : base(portal)
    {
    }

    public override float getPortalSize() => zone.bbox.getSizeMagnitude();

    public override bool evalCross(iZoneCrosser crosser)
    {
        return getSide(crosser);
    }

    /// <summary>
    /// The ratio is clamped to between 1.3 and 2, then halved; for example, influenceRatio 2 gives
    /// 1.
    /// </summary>
    protected override float getInfluenceSizeFactor() => Mathf.Clamp(base.getInfluenceSizeFactor(), 1.3f, 2f) * 0.5f;

    public override bool getSide(iZoneCrosser selection)
    {
        return zone.bbox.contains(selection.getCrawlerPivot().position);
    }
}
