/*
 * Demo-mode canvas tied to player inactivity. It registers itself as the static instance in early
 * setup. In late setup it rewinds: it hides and, when AutoRebootOnInactivity is on, subscribes to
 * the inactivity tracker so onTimeoutInactivity fires after Timeout seconds and calls the home
 * menu's demo entry. onShowDemoContent shows the canvas and disables the pause opener.
 */
using fwp.industries;
using UnityEngine;

public class UiRebootDemo : TinyObjectUiCanvas
{
    public static UiRebootDemo instance;

    [Header("demo : inactivity timing ; in minutes")]
    public float timeoutTarget = 1.0f;

    private SelectablePauseOverlayOpener pauseOpener;
    /// <summary>
    /// Converts minutes to seconds: the default 1.0 gives 60 s, and 2.5 gives 150 s.
    /// </summary>
    private float Timeout => timeoutTarget * 60;

    protected override void uiCreate()
    {
        base.uiCreate();
        if (!TiniesStatics.AutoRebootOnInactivity) hide();
    }

    protected override void setupInternalEarly()
    {
        base.setupInternalEarly();
        instance = this;
    }

    protected override void setupLate()
    {
        base.setupLate();
        instance.rewind();
    }

    public void rewind()
    {
        // The pause opener is looked up once and cached for later rewinds.
        if (pauseOpener == null) pauseOpener = FindAnyObjectByType<SelectablePauseOverlayOpener>();

        hide();

        if (TiniesStatics.AutoRebootOnInactivity) TrackerInactivity.instance.sub(this, onTimeoutInactivity, Timeout);
    }

    public void onTimeoutInactivity()
    {
        Debug.LogWarning("[TIMEOUT] " + Timeout);

        ScreenHomeMenu.callDemoGamescom();
    }

    public void onShowDemoContent()
    {
        Debug.LogWarning("TIMEOUT : SHOW REBOOT FLOW");

        if (isVisible())
        {
            Debug.LogWarning("demo : already visible");
            return;
        }

        // Disables the pause opener while this canvas is up; rewind hides the canvas but does not
        // re-enable it.
        pauseOpener?.SetActive(false);

        show();
    }

    public bool isInterrupting()
    {
        return isVisible();
    }
}
