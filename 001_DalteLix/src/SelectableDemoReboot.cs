/*
 * Demo-only input reactor that sends the game back to the home screen when START is released while
 * the pause opener reports itself disabled. It looks up the pause opener itself if none is
 * assigned, and it switches its GameObject off during late setup when auto-reboot on inactivity is
 * off.
 */
using UnityEngine;

public class SelectableDemoReboot : SelectableInputReactor
{
    public SelectablePauseOverlayOpener pauseOpener;
    
    protected override bool isFeatureAvailable()
    {
        return TiniesStatics.IsDemo;
    }

    protected override void validateInstance(bool force = false)
    {
        base.validateInstance(force);

        if (pauseOpener == null)
        {
            pauseOpener = FindObjectOfType<SelectablePauseOverlayOpener>();
        }
    }

    protected override void setupLate()
    {
        base.setupLate();

        if(!TiniesStatics.AutoRebootOnInactivity)
        {
            gameObject.SetActive(false);
        }
    }
    public override bool onButton(InputButtons type, bool status)
    {
        // Acts on release (status false), not on press; with no pause opener found, nothing
        // happens and false is returned.
        if (pauseOpener != null                  &&
            TiniesStatics.AutoRebootOnInactivity &&
            type == InputButtons.START           &&
            status == false)
        {
            if (!pauseOpener.isDisabled())
            {
                Debug.LogWarning("demo reboot : /! pause is still active");
            }
            else
            {
                Debug.LogWarning("DEMO REBOOT : calling home");
                callHome();
                return true;
            }
        }
        
        return false;
    }

    [ContextMenu("force home")]
    private void cmForceHome()
    {
        Debug.LogWarning("demo reboot : FORCE home");
        callHome();
    }

    private void callHome()
    {
        Debug.LogWarning("demo.reboot\tcall home");
        // Disabling the component triggers its OnDisable, which, once the object is ready, removes
        // it from the selector queue before the home screen is requested.
        enabled = false;
        ScreenHomeMenu.callHomeScreen();
    }
}
