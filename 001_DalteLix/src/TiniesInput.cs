/*
 * Holds one shared InputSubs set of delegates and lets callers attach or detach handlers for
 * triggers, buttons, dpad and joysticks. boot must run before subTriggers, subButtons or
 * subJoysticks, which use subs without a null check, while subDPad does nothing before boot.
 */
using System;
using UnityEngine;

#region States
public static class TiniesInput
{
    public static InputSubs subs;

    public static bool isReady()
    {
        return subs != null;
    }

    public static void boot()
    {
        // Repeated calls keep the existing set and the handlers already on it.
        if (subs == null)
            subs = new InputSubs();
    }


    #region Subs

    public static void subTriggers(bool sub, Action<InputTriggers, float> performed)
    {
        if (sub)
        {
            // Null handlers are skipped both ways; removing a handler that was never added leaves
            // the delegate unchanged.
            if (performed != null)
                subs.onTriggerPerformed += performed;
        }
        else
        {
            if (performed != null)
                subs.onTriggerPerformed -= performed;
        }
    }

    public static void subButtons(bool sub, Action<InputButtons, bool> performed)
    {
        if (sub)
        {
            if (performed != null)
                subs.onButtonPerformed += performed;
        }
        else
        {
            if (performed != null)
                subs.onButtonPerformed -= performed;
        }
    }

    public static void subDPad(bool sub, Action<InputDPad, bool> performed)
    {
        if (subs == null) return;
        if (sub)
        {
            if (performed != null)
                subs.onDPadPerformed += performed;
        }
        else
        {
            if (performed != null)
                subs.onDPadPerformed -= performed;
        }
    }

    /// <summary>
    /// release is optional; passing only performed leaves the release delegate untouched.
    /// </summary>
    public static void subJoysticks(bool sub, Action<InputJoystickSide, Vector2> performed, Action<InputJoystickSide> release = null)
    {
        if (sub)
        {
            if (performed != null)
                subs.onJoystickPerformed += performed;

            if (release != null)
                subs.onJoystickReleased += release;
        }
        else
        {
            if (performed != null)
                subs.onJoystickPerformed -= performed;

            if (release != null)
                subs.onJoystickReleased -= release;
        }
    }


    #endregion
}
#endregion

/// <summary>
/// Plain delegate fields that input code invokes directly; each stays null while nothing is
/// subscribed.
/// </summary>
public class InputSubs
{
    public Action<InputJoystickSide, Vector2> onJoystickPerformed;
    public Action<InputJoystickSide> onJoystickReleased;
    public Action<InputButtons, bool> onButtonPerformed;
    public Action<InputTriggers, float> onTriggerPerformed;
    public Action<InputDPad, bool> onDPadPerformed;
    public Action<InputPointer, bool> onPointerPerformed;
}
