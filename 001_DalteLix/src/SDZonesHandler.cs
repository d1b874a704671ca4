/*
 * Base for handlers that react when the selected tiny enters a polygon zone. Zones are child
 * PolygonCollider2D components, forced to be triggers. On each delayed update, the selected tiny's
 * position is tested against every zone; a zone that contains it and is not already current
 * becomes current, and its name is passed to setValue. Subclasses decide where the current zone is
 * stored.
 */
using UnityEngine;

public abstract class SDZonesHandler : TiniesObjectUpdate
{
    public PolygonCollider2D[] zones;

    protected abstract void SetCurrentZone(PolygonCollider2D zone);

    protected abstract PolygonCollider2D GetCurrentZone();

    protected override bool isVerbose() {
        return base.isVerbose() || Terbosity.Audio;
    }

    protected override void validateInstance(bool force) {
        base.validateInstance(force);

        // Zones are recollected when unset or when forced. GetComponentsInChildren includes this
        // object's own colliders and skips inactive children.
        if (zones == null | force)
        {
            zones = GetComponentsInChildren<PolygonCollider2D>();
        }

        if (zones != null & force)
        {
            foreach (var z in zones)
            {
                z.isTrigger = true;
            }
        }
    }
    protected override void setupLate() {
        base.setupLate();
        
        // Re-applies trigger mode at runtime, so zones collected without a forced validation are
        // triggers too.
        foreach (var zone in zones)
        {
            var curCol = (Collider2D)zone;
            var old = curCol.isTrigger;
            curCol.isTrigger = true;
        }

        optInDelay(5);
    }

    BrainCritterTiny getActiveTiny()
    {
        if (TinySelector.instance == null)
        {
            return null;
        }
        else
        {
            return TinySelector.instance.getCurrentTiny();
        }
    }

    bool IsCurrentZone(PolygonCollider2D zone)
    {
        var current = GetCurrentZone();
        // Different colliders with the same name count as the current zone, so moving between them
        // does not call setValue again.
        if(zone != current) {
            if(zone != null && current != null && zone.name == current.name) {
                return true;
            }
            return false;
        }
        return true;
    }

    protected override void updateDelayed() {
        base.updateDelayed();

        var tiny = getActiveTiny();
        checkZones(tiny);
    }
    bool checkZones(BrainCritterTiny selection)
    {
        if (selection == null)
        {
            return false;
        }

        bool gotTrue = false;
        foreach (var zone in zones)
        {
            if (zone == null) continue;
            // Every zone is tested. Within one pass, each overlapping zone that is not current
            // becomes current in array order, so the last one wins.
            if (checkOverlap(zone, selection))
            {
                gotTrue = true;
            }
        }
        return gotTrue;
    }
    bool checkOverlap(PolygonCollider2D zone, BrainCritterTiny selection)
    {
        if (IsCurrentZone(zone))
        {
            return false;
        }

        
        // Only the tiny's position point is tested, not its shape.
        if (zone.OverlapPoint(selection.position))
        {
            SetCurrentZone(zone);
            setValue(zone.name);
            return true;
        }
        return false;
    }

    protected abstract void setValue(string zoneName);

    protected override void uLog(string ct, object tar = null) {
        base.uLog(ct, tar);

        // With audio verbosity on, each log is also sent to the FMOD debug log.
        if (Terbosity.Audio) {
            DebugFmod.logEvent(ct, tar as Component);
        }
    }

    public override string stringify()
    {
        string output = base.stringify();

        var current = GetCurrentZone();
        if (current != null)
        {
            output += " zone:" + current;
        }
        else
        {
            output += " no-zone";
        }
        return output;
    }
}
