/*
 * A base class for debug tabs that can name a verbosity flag through getTerbosity. When the tab
 * becomes visible, that flag is switched on if it is off, and a warning is logged.
 */
using System;
using debugor;
using fwp.verbosity;
using UnityEngine;

public abstract class DebugLayerTinies : DebugLayer
{
    protected virtual Enum getTerbosity()
    {
        return null;
    }

    protected override void reactVisible()
    {
        base.reactVisible();
        var debugTerbosity = getTerbosity();

        if (debugTerbosity != null && !Verbosity.isToggled(debugTerbosity))
        {
            Verbosity.toggle(debugTerbosity);
            Debug.LogWarning("[VERBOSITY] is now toggled : " + debugTerbosity);
        }  
    }
}
