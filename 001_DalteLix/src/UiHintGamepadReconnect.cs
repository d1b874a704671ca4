/*
 * A prompt that reacts to gamepad presence. On consoles it opts into periodic updates at setup.
 * While hidden with no gamepad, it re-runs reactOpen on each update. While visible, it shows the
 * footer only when a gamepad is connected.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class UiHintGamepadReconnect : UiHintPrompt
{
    /// <summary>
    /// Last seen gamepad presence; the footer is toggled only when the current presence differs
    /// from it.
    /// </summary>
    bool state = false;
    const uint sec_timeout = 2;

    bool HasGamepad => Gamepad.current != null;

    protected override void setupInternal()
    {
        base.setupInternal();

        if (TiniesStatics.IsConsole)
            optin_update(120);
        else
            Debug.LogWarning("[DISABLED] reconnect gamepad only available for consoles");
    }

    protected override uint OptInIntervalOnOpen() => 30;

    protected override void reactOpen()
    {
        base.reactOpen();
        state = HasGamepad;
    }

    protected override void optiUpdate()
    {
        base.optiUpdate();
        if (!isVisible())
        {
            if (!HasGamepad) reactOpen();
        }
        else
        {
            if (HasGamepad != state)
            {
                state = HasGamepad;
                Debug.LogWarning("has gamepad ? " + state);
                setFooterVisibility(state);
            }
        }
    }
}
