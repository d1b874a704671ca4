/*
 * Builds screen names from enum values and passes them to ScreenWatcher.create. Overlays get the
 * "overlay-" prefix and screens the "screen-" prefix, so TinyScreen.thanks becomes
 * "screen-thanks". The two-overlay overload passes the overlay to close as the first name.
 */
using System;
using fwp.screens;

public class TinyScreenWatcher : ScreenWatcher
{
    private const string overlayPrefix = "overlay-";

    public static ScreenWatcher callOverlay(TiniesOverlays overlayToClose, TiniesOverlays overlay, Action onCreated = null)
        => create($"{overlayPrefix}{overlayToClose.ToString()}",$"{overlayPrefix}{overlay.ToString()}",onCreated);

    public static ScreenWatcher callOverlay(TiniesOverlays overlay, Action onCreated = null, Action onOpened = null, Action onClosed = null)
        => create($"{overlayPrefix}{overlay.ToString()}", onCreated,onOpened, onClosed);

    public static ScreenWatcher callScreen(TinyScreen screen, Action onCreated = null, Action onOpened = null, Action onClosed = null)
        => ScreenWatcher.create($"screen-{screen.ToString()}", onCreated,onOpened, onClosed);
}
