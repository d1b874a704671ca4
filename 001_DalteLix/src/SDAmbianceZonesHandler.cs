/*
 * Forwards ambiance zone changes to the audio wrapper. The current zone lives in a static field,
 * so every instance of this handler shares one active zone.
 */
using UnityEngine;

public class SDAmbianceZonesHandler : SDZonesHandler
{
    protected static PolygonCollider2D globalActiveZone;

    protected override PolygonCollider2D GetCurrentZone()
    {
        return globalActiveZone;
    }

    protected override void SetCurrentZone(PolygonCollider2D zone)
    {
        globalActiveZone = zone ;
    }

    protected override void setValue(string zoneName)
    {
        if (getMatchingEnum(zoneName) == SdStatics.AmbianceType.none)
        {
            return;
        }
        FmodWrapper.Wrapper.setupAmbiance(zoneName);
    }

    private SdStatics.AmbianceType getMatchingEnum(string zoneName)
    {
        // Index equals value because the enum uses default sequential values. For example
        // "inside_trunk" sits at index 2 and casts to inside_trunk. Matching is exact and
        // case-sensitive, and any unmatched name yields none, which setValue ignores.
        var list = System.Enum.GetNames(typeof(SdStatics.AmbianceType));
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i] == zoneName)
            {
                return (SdStatics.AmbianceType)i;
            }
        }
        return SdStatics.AmbianceType.none;
    }
}
