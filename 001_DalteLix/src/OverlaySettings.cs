/*
 * Standalone settings overlay, marked obsolete, that opens and selects a single UISettingsMenu,
 * forwards its input, closes on the menu's Close event and stays loaded after closing.
 */
using DalteLix.UIComponent;
using UnityEngine;

[System.Obsolete]
public class OverlaySettings : OverlayMediator {
    public UISettingsMenu uiSettings;

    protected override void reactBeforeOpening() {
        base.reactBeforeOpening();
        uiSettings.Init();
        uiSettings.SetMediator(this);
        Debug.Log("SettingMediator > SetupBeforeOpening");
    }

    protected override void reactAfterOpening() {
        base.reactAfterOpening();
        uiSettings.Appear();
        uiSettings.Select();
    }

    protected override bool OnButtonReleased(InputButtons type) {
        // While the menu is active every release is consumed, whatever processButtonRelease
        // returns.
        if (uiSettings.gameObject.activeInHierarchy) {
            uiSettings.processButtonRelease(type);
            return true;
        }


        return base.OnButtonReleased(type);
    }

    protected override bool dPadPressedMovement(InputDPad type) {
        switch (type) {
            // North maps to vertical -1 and south to 1. Other directions go to the base, and false
            // is returned.
            case InputDPad.DPAD_NORTH: inputVertical(InputJoystickSide.LEFT, -1); break;
            case InputDPad.DPAD_SOUTH: inputVertical(InputJoystickSide.LEFT, 1); break;
            default: base.dPadPressedMovement(type); break;
        }
        return false;
    }

    protected override void inputVertical(InputJoystickSide joy, int direction) {
        // Input is dropped unless the menu is selected.
        if (uiSettings.Selected) {
            uiSettings.processInputVertical(joy, direction);
        }
    }

    protected override void inputHorizontal(InputJoystickSide joy, int direction) {
        if (uiSettings.Selected) {
            uiSettings.processInputHorizontal(joy, direction);
        }
    }

    public override void Notify(UIComponent sender, string eventName) {
        // Other events are ignored.
        if (eventName == "Close") {
            log("Settings > CLOSURE");
            close();
        }
    }

    public override bool isUnloadAfterClosing() => false;
}
