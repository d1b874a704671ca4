/*
 * Mirrors the live controller input on screen: on each interactable update, the raw control state
 * is read from the tiny selector and copied to eight on-screen buttons, four face-pad and four
 * d-pad. Each button receives the state of the matching direction. When no state is available, the
 * buttons keep whatever they showed before.
 */
using UnityEngine;

/// <summary>
/// control that highlight when the controller's status is on or off
/// </summary>
public class OverlayController : TiniesOverlay
{
    [Header("pad")]
    public UiControllerButton pad_north;
    public UiControllerButton pad_west;
    public UiControllerButton pad_east;
    public UiControllerButton pad_south;
    [Header("d-pad")]
    public UiControllerButton dpad_north;
    public UiControllerButton dpad_west;
    public UiControllerButton dpad_east;
    public UiControllerButton dpad_south;

    protected override void updateInteractable()
    {
        base.updateInteractable();

        InputControllerState states = TinySelector.instance.getRawControls();
        // A null state leaves every button unchanged for this update.
        if (states == null) { return; }
        pad_north.setState(states.pad_north);
        pad_east.setState(states.pad_east);
        pad_west.setState(states.pad_west);
        pad_south.setState(states.pad_south);
        dpad_north.setState(states.dpad_north);
        dpad_east.setState(states.dpad_east);
        dpad_west.setState(states.dpad_west);
        dpad_south.setState(states.dpad_south);
    }
}
