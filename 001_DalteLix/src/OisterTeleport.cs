/*
 * Opens the vestiaire overlay on interaction when useVestiaire is set, and the mapMetro overlay
 * otherwise. When testMap is set, the interaction throws instead.
 */
using System;
using UnityEngine;

[Obsolete]
public class OisterTeleport : OisterTouchable
{
    public bool useVestiaire = false;
    public bool testMap = false;

    public override void StartInteraction(BrainBase brain, string actionUid)
    {
        if(testMap)
        {
            throw new NotImplementedException("no test map");
        }
        if(useVestiaire)
        {
            TiniesOverlay.openOverlay(TiniesOverlays.vestiaire);
        }
        else
        {
            TiniesOverlay.openOverlay(TiniesOverlays.mapMetro);
        }
    }
}
