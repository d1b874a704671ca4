/*
 * A zone portal that forwards crossings in and out to its linked care activity after the base
 * handling. SubActivity links the activity and makes the portal findable. Without a link,
 * crossings run only the base behavior.
 */
using UnityEngine;

public class ZopoCareTrigger : ZonePortalInvert
{
    // Private utilities
    protected VillageCareActivable activity;


    #region ShowInfoTiny

    public void SubActivity(VillageCareActivable ca)
    {
        activity = ca;
        SetFindable(true);
    }

    #endregion

    #region Override

    /// <summary>
    /// The base crossing logic runs before the activity is told.
    /// </summary>
    protected override void reactCrossIn(iZoneCrosser crosser)
    {
        base.reactCrossIn( crosser );
        activity?.CrossInActivityZone();
    }

    protected override void reactCrossOut(iZoneCrosser crosser)
    {
        base.reactCrossOut( crosser );
        activity?.CrossOutActivityZone();
    }

    #endregion

    #region Abstract

    protected override string getStamp()
    {
        return "[ZopoTrigger] ";
    }
    protected override bool isVerbose()
    {
        // Logs when base verbosity is on or the care section is toggled.
        return base.isVerbose() || Terbosity.IsToggled(TerbositySection.care);
    }

    #endregion
}
