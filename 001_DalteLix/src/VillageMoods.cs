/*
 * Keeps the village's mood zones and saves which ornaments are placed in each one. The save blob
 * holds one entry per zone, and each entry stores three VillageOrnement flag sets: garlands, lamps
 * and mobiles. The ornament at list index i maps to the flag 1 << (i + 1). On load, every zone
 * reapplies its three flag sets through ActivateOrnaments. A lookup by position records the zone
 * it finds. createBlob sizes the blob from zones, so zones must be gathered before the blob is
 * created.
 */
using fwp.industries.facebook;
using fwp.save;
using System;
using UnityEngine;

public class VillageMoods : TiniesVillageObject, iTiniesSavable, iTiniesFacebook
{
    [Serializable]
    public class VillageMoodsSaveData : TaveBlobBase
    {
        [Tooltip("Correspond au mood du village donc une liste d'ornaments par zone")]
        public ZoneOrnamentsSaveData[] zones;

        public VillageMoodsSaveData(iSaveSerializer serializer, int zoneCount) : base(serializer)
        {
            // Every slot gets an empty entry, so extractZoneData returns an object for any index
            // below zoneCount.
            zones = new ZoneOrnamentsSaveData[zoneCount];
            for (int i = 0; i < zones.Length; i++) { zones[i] = new ZoneOrnamentsSaveData(); }
        }

        public ZoneOrnamentsSaveData extractZoneData(VillageZoneMood zone)
        {
            // The zone's Index comes from its object name, and an Index at or beyond the slot
            // count throws.
            return zones[zone.Index];
        }

        protected override string stringify()
        {
            var res = base.stringify();
            if (zones!=null)
            {
                // The text appends the zone count, then one line per zone from
                // ZoneOrnamentsSaveData.ToString.
                res += $"\nzones x{zones.Length}";
                foreach (var z in zones)
                    res += "\n" + z.ToString();
            }
            return res;
        }
    }

    [Serializable]
    public class ZoneOrnamentsSaveData
    {
        public VillageOrnement garlands;
        public VillageOrnement lamps;
        public VillageOrnement mobiles;

        public bool IsPlaced(SignatureOrnament.OrnamentType ot, VillageOrnement vo)
        {
            // HasFlag is true only when every bit of vo is set in the stored flags, so a multi-bit
            // vo needs all of its bits.
            return get(ot).HasFlag(vo);
        }
        public bool IsPlaced(SignatureOrnament.OrnamentType ot, int index)
        {
            // Addition binds tighter than the shift, so this is 1 << (index + 1): index 0 gives 2
            // and index 2 gives 8, and no index maps to the value 1.
            var vo = (VillageOrnement)(1 << index +1);
            Debug.Log($"placed type:{ot} & index:{index} => vo:{vo}");
            return IsPlaced(ot, vo);
        }
        public VillageOrnement get(SignatureOrnament.OrnamentType ot)
        {
            switch (ot)
            {
                case SignatureOrnament.OrnamentType.garlands:
                    return garlands;
                case SignatureOrnament.OrnamentType.lamps:
                    return lamps;
                case SignatureOrnament.OrnamentType.mobiles:
                    return mobiles;
                default:
                    // An unlisted type logs an error and reads as none.
                    Debug.LogError("not supported");
                    return VillageOrnement.none;
            }            
        }

        public override string ToString()
            => $"moods:{garlands} & {lamps} & {mobiles}";
    }

    
    /// <summary>
    /// deserialize applies save.zones[i] to zones[i] by array position, while extractZoneData picks
    /// a slot by the name-derived Index. The two reach the same slot only when a zone's position
    /// matches its Index.
    /// </summary>
    [SerializeField] private VillageZoneMood[] zones;
    [SerializeField, ReadOnly] private VillageZoneMood selectedZone;

    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.Construction;
    }

    public VillageZoneMood LastSelected_zone => selectedZone;
    public VillageZoneMood GetZone(uint index) {
        // The index is unsigned, so only the upper bound needs a check. An index past the end
        // gives null.
        if(index >= zones.Length) { return null; }
        return zones[index];
    }

    protected override void validateInstance(bool force)
    {
        base.validateInstance(force);
        if (zones == null || force)
        {
            // The default overload gathers zones from active children only, in hierarchy order.
            zones = transform.GetComponentsInChildren<VillageZoneMood>();
            setDirty("");
        }
    }

    public VillageZoneMood getUnlockedZoneAtPosition(Vector2 pos)
    {
        foreach (var zone in zones)
        {
            if (zone == null) continue;
            var collider = zone.getCollider();
            if (collider == null) continue;

            // The first zone whose collider contains the point wins and becomes selectedZone.
            // IsUnlocked is not consulted. When nothing matches, the method returns null and
            // leaves selectedZone unchanged.
            if (collider.OverlapPoint(pos))
            {
                selectedZone = zone;
                return zone;
            }
        }
        return null;
    }

    // -- SAVE

    public              VillageMoodsSaveData Save => save;
    /// <summary>
    /// The cast gives null when the current blob is not of this type.
    /// </summary>
    private VillageMoodsSaveData save => SaveBlob as VillageMoodsSaveData;

    public override iTinyBlob createBlob()
    {
        // The blob has one slot per zone present at creation time.
        return new VillageMoodsSaveData(this, zones.Length);
    }

    public override fwp.save.iSaveBlob serialize()
    {
        base.serialize();
        for (int i = 0; i < zones.Length; i++)
        {
            if (zones[i] == null)
                zones[i] = new VillageZoneMood();
        }
        return save;
    }
    public override void deserialize(fwp.save.iSaveBlob blob)
    {
        base.deserialize(blob);
        // Without a blob or a zone list, the ornaments keep their current state.
        if (save==null) return;
        if (save.zones == null) return;

        for (int i = 0; i < zones.Length; i++)
        {
            // The saved zone array must be at least as long as zones, or this indexing throws.
            var d = save.zones[i];
            if (d==null)
            {
                // A missing entry is replaced by empty flags and written back into the blob, so
                // later reads through extractZoneData find an object.
                d = new ZoneOrnamentsSaveData();
                save.zones[i] = d;
            }
            // Every ornament of each type is shown or hidden according to its bit. Shown ornaments
            // also play their placement particles.
            zones[i].ActivateOrnaments(SignatureOrnament.OrnamentType.garlands, d.garlands);
            zones[i].ActivateOrnaments(SignatureOrnament.OrnamentType.lamps, d.lamps);
            zones[i].ActivateOrnaments(SignatureOrnament.OrnamentType.mobiles, d.mobiles);
        }
    }

    [ContextMenu("log zone save data")]
    private void cmLogSaveData()
    {
        for (int i = 0; i < zones.Length; i++) {
            // Passing the zone as the context lets a click on the log entry select it. Its three
            // flag sets are logged after it.
            Debug.Log(zones[i], zones[i]);
            var data = save.zones[i];
            SignatureOrnament.logFlag(data.garlands);
            SignatureOrnament.logFlag(data.lamps);
            SignatureOrnament.logFlag(data.mobiles);
        }
    }



}
