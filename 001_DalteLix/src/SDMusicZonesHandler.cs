/*
 * Zone handler for music: entering a child zone sets a global FMOD parameter and applies that
 * child's SDMusicZone settings as the biome phase.
 */
using System.Collections.Generic;

using UnityEngine;

using static FmodWrapper;

public class SDMusicZonesHandler : SDZonesHandler
{
    [System.Serializable()]
    public struct ZoneParam
    {
        public PolygonCollider2D poly;
        public MusicParams settings;
    }
    public List<ZoneParam> musicParams = new();

    /// <summary>
    /// Static, so the current zone is shared by every instance of this handler.
    /// </summary>
    protected static PolygonCollider2D _zone;

    protected override PolygonCollider2D GetCurrentZone()
    {
        return _zone;
    }
    protected override void SetCurrentZone(PolygonCollider2D zone)
    {
        if (zone != _zone)
        {
            _zone = zone;
        }
    }

    protected override void validateInstance(bool force) {
        base.validateInstance(force);

        if (force) {
            // Appends one entry per direct child to the existing list. Every child needs an
            // SDMusicZone component.
            foreach (Transform child in transform) {
                var zone = child.GetComponent<SDMusicZone>();
                ZoneParam c = new();
                c.poly = child.GetComponent<PolygonCollider2D>();
                c.settings = zone.musicParams;
                musicParams.Add(c);
            }
        }
    }

    protected override void setValue(string zoneName) {
        // Transform.Find with a plain name searches direct children only, so a zone on a deeper
        // descendant only logs this warning.
        var zt = transform.Find(zoneName);
        if(zt == null) {
            Debug.LogWarning("no music zone : "+zoneName, this);
            return;
        }
        var mz = zt.GetComponent<SDMusicZone>();
        if(mz == null) {
            Debug.LogWarning("no component MusicZone attached ?", this);
            return;
        }

        Wrapper.SetGlobalParameter("biome_change_by_foot", 1f);
        Wrapper.Biomes.setBiomePhase(mz.musicParams);

    }
}
