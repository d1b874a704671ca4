/*
 * Relays the inactivity tracker to FMOD. After late setup it subscribes to activity changes, then
 * sets the tiny-moving parameter to 1 when activity starts and to 0 when it stops.
 */
using UnityEngine;

/// <summary>
/// manage sounds when Tiny is stopped
/// </summary>
public class SndInactivity : TiniesObject
{
    private bool lastActivity = false;
    
    protected override void setupLate()
    {
        base.setupLate();
        TrackerInactivity.instance.OnActivityChanged += onActivityChange;
    }

    private void onActivityChange(bool activity)
    {
        // Repeated identical notifications are ignored. Because lastActivity starts false, an
        // initial false notification sends nothing.
        if (lastActivity == activity)
            return;
        if (activity)
            evtActivity();
        else
            evtInactivity();
        lastActivity = activity;
    }

    private void evtInactivity()
    {
        FmodWrapper.Wrapper.setIsTinyMoving(0);
    }

    private void evtActivity()
    {
        FmodWrapper.Wrapper.setIsTinyMoving(1);
    }

}
