/*
 * Picks which controller icon set is active and tells registered listeners when it changes. The
 * component records the last detection, a device plus an index into controllers. Current resolves
 * that index and falls back to Default when it is negative. onPerformDetection maps the last used
 * input device to a Controller, by keyboard type or by name and manufacturer patterns. setPlatform
 * then stores the result, and the parameterless onDeviceChange sends it to every subscribed
 * iControllerSwapper unless a lock is active. Static helpers let other code read the active
 * blueprint without holding the instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;
using fwp.platforms;
using SystemInput = UnityEngine.Input;


public class TiniesControllerSwapper : TiniesObject
{



    /// <summary>
    /// Set in build; static readers such as GetActiveController return null while it is unset.
    /// </summary>
    public static TiniesControllerSwapper instance;

    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.Input;
    }

    public enum Platform
    {
        none,
        xbox,
        ps,
        nin_switch,
        keyboard
    }

    private const string id_name_sony_ps4 = "DualShock";
    private const string id_name_sony_ps5 = "DualSense";

    /// <summary>
    /// Matched case-insensitively as substrings of the pad's name and manufacturer; sony patterns
    /// are tested before the xbox ones, so a pad matching both is treated as ps.
    /// </summary>
    private static readonly string[] pattern_sony = new[] { "sony", id_name_sony_ps5, id_name_sony_ps4 };
    private static readonly string[] pattern_crosoft = new[] { "xbox", "xinput" };

    /// <summary>
    /// While true, onDeviceChange stops broadcasting, but setPlatform still updates lastDetection,
    /// so Current can change without listeners being told until onPlatformUnlock.
    /// </summary>
    private bool _platformLocked;
    /// <summary>
    /// Some lookups search by the platform field while others index by (int)Platform, so entries
    /// are expected at the index equal to their enum value (xbox at 1, ps at 2, nin_switch at 3,
    /// keyboard at 4).
    /// </summary>
    public Controller[] controllers;

    /// <summary>
    /// Returns null when no entry has the wanted platform.
    /// </summary>
    public Controller Default
    {
        get
        {
            if (TiniesStatics.IsSwitchPlatform)
                return getControllerofPlatform(Platform.nin_switch);
            else
                return getControllerofPlatform(Platform.xbox);
        }
    }

    [SerializeField, Header("runtime")] private DeviceChangeEvent lastDetection;
    public Controller Current
    {
        get
        {
            // A negative index comes from GetIndexOfControllerByPlatform finding no match, so
            // Default is used instead.
            if (lastDetection.controlIndex >= 0)
                return controllers[lastDetection.controlIndex];
            else
                return Default;
        }
    }

    private Platform DefaultPlatform
    {
        get
        {
            if (TiniesStatics.IsSwitchPlatform)
                return Platform.nin_switch;

            // When no entry has platform none, controlIndex becomes -1 and Current falls back to
            // Default, the xbox entry outside Switch builds.
            return Platform.none;
        }
    }

    protected override void build()
    {
        base.build();
        instance = this;
    }



    protected override void setupDelayed()
    {
        base.setupDelayed();
        // Resolves to the two-parameter overload further down, not to the parameterless broadcast.
        InputSystem.onDeviceChange += onDeviceChange;
        // Initial broadcast with no device, so the first real input differs from
        // lastDetection.device and triggers detection.
        setPlatform(DefaultPlatform);
    }



    protected override void onDestroy()
    {
        base.onDestroy();
        // Matches the subscription in setupDelayed so the input system stops calling this
        // component once it is destroyed.
        InputSystem.onDeviceChange -= onDeviceChange;
    }


    private int GetIndexOfControllerByPlatform(Platform p)
    {
        for (var x = 0; x < controllers.Length; x++)
            if (controllers[x].platform == p)
                return x;
        // -1 makes Current use Default.
        return -1;
    }

    public void onPerformDetection()
    {
        // With a forced platform, detection is skipped; in the editor setPlatform then replaces
        // none with the forced value.
        if (PlatformForcer.IsSet)
        {
            setPlatform(Platform.none);
            return;
        }
        // find the one of interest

        var device = TiniesInputMap.instance.LastDeviceUsed;
        // Same device as the last detection: nothing to do, so repeated input from one device does
        // not re-broadcast.
        if (device == lastDetection.device)
            return;

        uLog("swap.detection <b>*new device*</b> " + device.name);

        Controller solved_controller = SolveControllerByInputDevice(device);
        // Unrecognised devices, such as a pad matching no pattern, keep the previous controller.
        if (solved_controller == null)
            return;
        setPlatform(solved_controller.platform, device);
    }

    private void setPlatform(Platform platf, InputDevice device = null)
    {
        // Only the Switch and Playstation forced values replace platf; any other forced value
        // leaves the caller's platform.
        if (Application.isEditor && PlatformForcer.IsSet)
        {
            var forced = PlatformForcer.Current;

            if (forced == PlatformForcer.Platform.NintendoSwitch_Portrait || forced == PlatformForcer.Platform.NintendoSwitch_Landscape)
                platf = Platform.nin_switch;
            else if (forced == PlatformForcer.Platform.Playstation)
                platf = Platform.ps;
        }

        lastDetection.device = device;

        lastDetection.controlIndex = GetIndexOfControllerByPlatform(platf);

        // Broadcasts the new Current unless the swapper is locked.
        onDeviceChange();
    }

    public void onPlatformUnlock()
    {
        _platformLocked = false;
        // Sends whatever Current became while locked.
        onDeviceChange();
    }

    private Controller SolveControllerByInputDevice(InputDevice inputd)
    {
        Controller ctrl = null;

        // Keyboard input maps to the keyboard entry only when TiniesStatics.ks_keyboard is false;
        // device types other than keyboard and gamepad give null.
        if (!TiniesStatics.ks_keyboard && inputd is Keyboard)
        {
            ctrl = controllers[(int)Platform.keyboard];
        }
        else if (inputd is Gamepad)
        {
            ctrl = getControllerByGamepad(inputd as Gamepad);
        }

        return ctrl;
    }

    public void onPlatformLock(Platform p)
    {
        lastDetection.controlIndex = GetIndexOfControllerByPlatform(p);
        lastDetection.device = null;
        onDeviceChange();


        // Locking after the broadcast lets this call's platform reach listeners while later
        // detections are held back.
        _platformLocked = true;
    }




    void onDeviceChange()
    {
        if (_platformLocked)
        {
            Debug.LogWarning($"can't change device, LOCKED, to {Current.platform.ToString()}");
            return;
        }

        // Listeners get no argument; the blueprint is passed here only for the null check and
        // logging.
        bubbleContext(Current.controller);
    }


    Controller getControllerofPlatform(Platform p)
    {
        if (controllers != null && controllers.Length > 0)
            foreach (var c in controllers)
                if (c.platform == p)
                    return c;

        return null;
    }

    private DataControllerBlueprint getIconsOfPlatform(Platform p)
    {
        foreach (var c in controllers)
            if (c.platform == p)
                return c.controller;

        return null;
    }

    private static void bubbleContext(DataControllerBlueprint template)
    {
        if (template == null)
        {
            Debug.LogError("can't: bubble context of null controller preset");
            return;
        }

        if (Terbosity.Input)
            Debug.LogWarning("control.swap> bubble context template:" + template.name + " | reacts x" + reacts.Count);

        // Iterates a copy so listeners can subscribe or unsubscribe while being notified.
        foreach (var react in reacts.ToArray())
        {
            // Skips listeners that are components whose gameObject compares as null.
            if (react is Component comp && comp.gameObject == null) continue;

            react?.doSwapControllerIcons();
        }
    }

    private static List<iControllerSwapper> reacts = new List<iControllerSwapper>();
    public interface iControllerSwapper
    {
        void doSwapControllerIcons();
    }

    /// <summary>
    /// true adds the candidate once and false removes it if present; duplicate calls change
    /// nothing.
    /// </summary>
    public static void subReact(iControllerSwapper candidate, bool sub = true)
    {
        if (sub)
        {
            if (!reacts.Contains(candidate))
                reacts.Add(candidate);
        }
        else
        {
            if (reacts.Contains(candidate))
                reacts.Remove(candidate);
        }
    }


    #region USB Detection




    void onDeviceChange(InputDevice device, InputDeviceChange change)
    {
        if (device is Gamepad)
        {
        }
    }

    Controller getControllerByGamepad(Gamepad pad)
    {
        var detectplat = Platform.none;

        detectplat = detectPlatformByDevice(pad);

        switch (detectplat)
        {
            case Platform.none:
                break;
            case Platform.ps:
                // Indexes by enum value, so this relies on the controllers ordering noted on that
                // field.
                return controllers[(int)Platform.ps];
            case Platform.xbox:
                return controllers[(int)Platform.xbox];
            case Platform.nin_switch:
                return controllers[(int)Platform.nin_switch];
            case Platform.keyboard:
                break;
            default:
                break;
        }

        return null;
    }

    /// <summary>
    /// For a pad named "DualSenseGamepadHID" the lowered string contains "dualsense" and ps is
    /// returned; a pad matching no pattern logs a warning and returns none.
    /// </summary>
    public static Platform detectPlatformByDevice(Gamepad pad)
    {
        // inspect according to pad
        if (IsPadOfPlatform(pad, pattern_sony))
        {
            return Platform.ps;
        }

        if (IsPadOfPlatform(pad, pattern_crosoft))
        {
            return Platform.xbox;
        }

        Debug.LogWarning("swapper > can't detect platform for pad : " + StrPad(pad));

        return Platform.none;
    }

    public static string StrPad(Gamepad pad)
    {
        // A null pad yields the text "null", so callers can lower and search it without a null
        // check.
        if (pad == null)
            return "null";

        return pad.name + "|" + pad.description.manufacturer;
    }

    static bool IsPadOfPlatform(Gamepad pad, string[] patterns)
    {
        var strpad = StrPad(pad).ToLower();
        foreach (var key in patterns)
            if (!string.IsNullOrEmpty(key) && strpad.Contains(key.ToLower()))
                return true;

        return false;
    }

    #endregion USB Detection

    #region Statics

    [System.Serializable]
    public class Controller
    {
        public Platform platform;
        public DataControllerBlueprint controller;
    }

    public static DataControllerBlueprint GetActiveController()
    {
        // Outside play mode the result is null, in the editor or not.
        if (Application.isPlaying)
            return instance == null ? null : instance.Current.controller;
        else
            return Application.isEditor ? null : null;
    }


    public static bool IsKeyboardFocused
    {
        get
        {
            // False when no controller is active, since null is not a DataControllerIconsKeyboard.
            return GetActiveController() is DataControllerIconsKeyboard;
        }
    }

    public static DataControllerIcons ExtractGamepad()
    {
        // Null when the active blueprint is missing or is not a DataControllerIcons.
        return GetActiveController() as DataControllerIcons;
    }

    public static DataControllerIconsKeyboard ExtractKeyboard()
    {
        return GetActiveController() as DataControllerIconsKeyboard;
    }

    #endregion

    #region Extras

    public static void logDeviceDetails(InputDevice device)
    {
        if (device == null)
            return;

        // Builds one multi-line entry so the fields stay together in the console; the full
        // description is then logged again as JSON.
        var dump_device_info = $"[DEVICE:{device.name}]";
        dump_device_info += $"\ndevice.display name: {device.displayName}";
        if (device is Gamepad pad)
        {
            var plat = detectPlatformByDevice(pad);
            dump_device_info += $"\nplatform.detected: {plat.ToString()}";
        }
        dump_device_info += $"\ninterface: {device.description.interfaceName}";
        dump_device_info += $"\nmanufac: {device.description.manufacturer}";
        dump_device_info += $"\nproduct: {device.description.product}";
        dump_device_info += $"\ndevice class: {device.description.deviceClass}";
        dump_device_info += $"\nserial: {device.description.serial}";

        Debug.Log(dump_device_info);


        Debug.Log("[JSON]: " + device.description.ToJson());
    }

    [Serializable]
    private struct DeviceChangeEvent
    {
        public InputDevice device;
        public int controlIndex;
    }

    #endregion
}
