/*
 * Finds a UiBlackBars in the scene during setup and lets the keyboard drive it: Enter toggles it,
 * A activates it and E deactivates it.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class TestUiBlackBars : TiniesObjectUpdateOptIn {

    private UiBlackBars uiBlackBars;
    protected override void setupInternal() {
        base.setupInternal();

        // FindObjectsInactive.Include also returns a UiBlackBars whose GameObject is disabled.
        uiBlackBars = FindAnyObjectByType<UiBlackBars>(FindObjectsInactive.Include);
    }

    protected override void setupLate() {
        base.setupLate();
        // Opts into optiUpdate only after setup; the argument is passed to the base class
        // unchanged.
        optin_update(10u);
    }

    protected override void optiUpdate() {
        base.optiUpdate();
        // Keyboard.current is null when no keyboard is connected, so the key checks are skipped.
        if ( Keyboard.current != null ) {
            if ( Keyboard.current.enterKey.wasPressedThisFrame ) {
                uiBlackBars.Toggle();
            }
            if ( Keyboard.current.aKey.wasPressedThisFrame ) {
                uiBlackBars.setActivation(true);
            }

            if ( Keyboard.current.eKey.wasPressedThisFrame ) {
                uiBlackBars.setActivation(false);
            }
        }
    }
}
