/*
 * Pause overlay that coordinates its subscreens, which are collected once when the screen is
 * created. Each opening pauses audio through the FMOD wrapper, initialises every subscreen with
 * this overlay as mediator and shows only the pause menu. After opening it shows the resurrection
 * UI when recruiting is unlocked, refreshes the lantern counts and selects the pause menu. Buttons
 * and vertical or horizontal input go to selected subscreens, and Notify swaps the pause menu for
 * controls or settings and back. Closing resumes audio and hides the extra UIs.
 */
using System.Linq;
using Cysharp.Threading.Tasks;
using DalteLix.UIComponent;
using UnityEngine;

public class OverlayPause : OverlayMediator {
    public const string OpenControls = "controls";
    public const string OpenSettings = "settings";

    private UIOverlaySubscreen[] subs;
    private OisterActivityLantern oisterActivityLantern = null;
    private LanternCountUI lanternCountUI = null;
    private ResurrectionUI resurrectionUI = null;
    
    /// <summary>
    /// Each access scans subs and yields the first matching subscreen, or null when none is
    /// present.
    /// </summary>
    UIPauseMenu tPause => subs.OfType<UIPauseMenu>().FirstOrDefault();
    UISettingsMenu tSettings => subs.OfType<UISettingsMenu>().FirstOrDefault();
    UIGamepadMenu tControls => subs.OfType<UIGamepadMenu>().FirstOrDefault();

    protected override void screenCreated() {
        base.screenCreated();
        subs = GetComponentsInChildren<UIOverlaySubscreen>();
    }

    protected override void reactBeforeOpening() {
        base.reactBeforeOpening();

        FmodWrapper.Wrapper.setPaused(true);

        foreach (var pm in subs) {
            pm.Init();
            pm.SetMediator(this);
            // Other subscreens start hidden until Notify opens them.
            if (pm is UIPauseMenu) {
                pm.AppearInstantly();
            } else {
                pm.DisappearInstantly();
            }
        }
    }

    protected override void reactAfterOpening() {
        base.reactAfterOpening();
        //still select the pause menu (in case of an alternative start)
        var store = GlobalGameplayFeatures.Instance.featsExplo;
        if(store.isUnlock(GameplayFeatureExplo.recruit)){
            // When the cached field is unset the scene is searched for an instance instead, and
            // the same pattern follows for the lantern objects.
            if(!resurrectionUI){
                ResurrectionUI ui = FindAnyObjectByType<ResurrectionUI>();
                if(ui)
                    ui.Show();
            }else{
                resurrectionUI.Show();
            }
        }
        if (!oisterActivityLantern) {
            var lantern = FindAnyObjectByType<OisterActivityLantern>();
            if (lantern) {
                lantern.updateBuildingDisplayCount();
            }
        } else {
            oisterActivityLantern.updateBuildingDisplayCount();
        }

        if(!lanternCountUI){
            LanternCountUI ui = FindAnyObjectByType<LanternCountUI>();
            if(ui)
                ui.DisplayLanternUI(true);
        }else{
            lanternCountUI.DisplayLanternUI(true);
        }
        tPause.Select();
    }

    protected override void reactBeforeClosing() {
        base.reactBeforeClosing();

        FmodWrapper.Wrapper.setPaused(false);

        foreach (var uiOverlaySubscreen in subs) {
            uiOverlaySubscreen.Deselect();
        }
    }

    protected override void reactAfterClosing() {
        base.reactAfterClosing();

        FindAnyObjectByType<ResurrectionUI>()?.Hide();
        FindAnyObjectByType<LanternCountUI>()?.DisplayLanternUI(false);
    }

    protected override bool OnButtonReleased(InputButtons type) {
        // The first selected subscreen that handles the release ends the search; otherwise the
        // base handles it.
        foreach (var uiOverlaySubscreen in subs) {
            if (uiOverlaySubscreen.Selected
                && uiOverlaySubscreen.processButtonRelease(type)
               ) {
                log(uiOverlaySubscreen + " processed!");
                return true;
            }
        }

        return base.OnButtonReleased(type);
    }

    protected override bool dPadPressedMovement(InputDPad type) {
        switch (type) {
            // North maps to vertical -1 and south to 1. Other pad directions go to the base, and
            // false is returned in every case.
            case InputDPad.DPAD_NORTH: inputVertical(InputJoystickSide.LEFT, -1); break;
            case InputDPad.DPAD_SOUTH: inputVertical(InputJoystickSide.LEFT, 1); break;
            default: base.dPadPressedMovement(type); break;
        }
        return false;
    }

    protected override void inputVertical(InputJoystickSide joy, int direction) {
        // Every selected subscreen receives the input, and with none selected it is dropped.
        foreach (var uiOverlaySubscreen in subs) {
            if (uiOverlaySubscreen.Selected) {
                uiOverlaySubscreen.processInputVertical(joy, direction);
            }
        }
    }


    protected override void inputHorizontal(InputJoystickSide joy, int direction) {
        foreach (var uiOverlaySubscreen in subs) {
            if (uiOverlaySubscreen.Selected) {
                uiOverlaySubscreen.processInputHorizontal(joy, direction);
            }
        }
    }

    public override void Notify(UIComponent sender, string eventName) {
        switch (eventName) {
            // Opening controls or settings moves selection off the pause menu to that subscreen.
            // SubClose returns it to the pause menu, and unknown events are ignored.
            case OpenControls: log("open.controls");
                tPause.Deselect();
                tControls.Appear();
                tControls.Select();
                break;

            case OpenSettings: log("open.settings");
                tPause.Deselect();
                tSettings.Appear();
                tSettings.Select();
                break;

            case "SubClose": tPause.Select(); break;

            case "Close": log("pause.close"); close(); break;
        }
    }
}
