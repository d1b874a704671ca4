/*
 * Portal that switches the ambiance to zoneB when crossed in and back to zoneA when crossed out,
 * and reports those names as its in and out labels. The null-conditional skips the switch when no
 * wrapper exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ZonePortalJukebox : ZonePortal
{
    public string zoneA;
    public string zoneB;

    override protected void reactCrossIn(iZoneCrosser crosser) {
        FmodWrapper.Wrapper?.setupAmbiance(zoneB);
    }
    override protected void reactCrossOut(iZoneCrosser crosser) {
        FmodWrapper.Wrapper?.setupAmbiance(zoneA);
    }

    public override string getOutLabel()
    {
        return zoneA;
    }

    public override string getInLabel()
    {
        return zoneB;
    }
}
