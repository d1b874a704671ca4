// Stand-in for the Input System's InputSystem class: the devices a test or the host adds (AddDevice, RemoveDevice), onDeviceChange, and the hand-off of control changes to enabled actions and running rebinds; the engine stand-in's Reset clears it all.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum InputDeviceChange
    {
        Added,
        Removed,
        Disconnected,
        Reconnected,
        Enabled,
        Disabled,
        UsageChanged,
        ConfigurationChanged,
        SoftReset,
        HardReset
    }

    public static partial class InputSystem
    {
        static readonly List<InputDevice> s_Devices = new List<InputDevice>();
        internal static readonly List<InputAction> s_EnabledActions = new List<InputAction>();
        internal static readonly List<InputActionRebindingExtensions.RebindingOperation> s_Rebinds = new List<InputActionRebindingExtensions.RebindingOperation>();

        public static event Action<InputDevice, InputDeviceChange> onDeviceChange;

        internal static List<InputDevice> devices => s_Devices;

        public static T AddDevice<T>(string name = null) where T : InputDevice, new()
        {
            T device = new T();
            string baseName = name ?? device.name;
            string uniqueName = baseName;
            for (int i = 1; s_Devices.Exists(d => string.Equals(d.name, uniqueName, StringComparison.OrdinalIgnoreCase)); i++)
            {
                uniqueName = baseName + i;
            }
            device.name = uniqueName;
            s_Devices.Add(device);
            device.Added();
            device.MakeCurrent();
            onDeviceChange?.Invoke(device, InputDeviceChange.Added);
            return device;
        }

        public static void RemoveDevice(InputDevice device)
        {
            if (s_Devices.Remove(device))
            {
                device.Removed();
                onDeviceChange?.Invoke(device, InputDeviceChange.Removed);
            }
        }

        public static void ResetDevices()
        {
            onDeviceChange = null;
            foreach (InputActionRebindingExtensions.RebindingOperation rebind in s_Rebinds.ToArray())
            {
                rebind.Dispose();
            }
            foreach (InputAction action in s_EnabledActions.ToArray())
            {
                action.Forget();
            }
            foreach (InputDevice device in s_Devices.ToArray())
            {
                RemoveDevice(device);
            }
        }

        /// <summary>
        /// Enabled actions and running rebinds see each change at once, on the caller's thread.
        /// Unity queues input events and passes them on only during its next input update.
        /// </summary>
        internal static void OnControlChanged(InputControl control)
        {
            foreach (InputActionRebindingExtensions.RebindingOperation rebind in s_Rebinds.ToArray())
            {
                rebind.OnControlChanged(control);
            }
            foreach (InputAction action in s_EnabledActions.ToArray())
            {
                action.OnControlChanged(control);
            }
        }
    }

    internal static class ControlPaths
    {
        static List<string> Split(string path)
        {
            List<string> parts = new List<string>();
            int start = path.StartsWith("/") ? 1 : 0;
            int depth = 0;
            for (int i = start; i < path.Length; i++)
            {
                char c = path[i];
                if (c == '(' && i > 0 && path[i - 1] == '#')
                {
                    depth++;
                }
                else if (c == ')' && depth > 0)
                {
                    depth--;
                }
                else if (c == '/' && depth == 0)
                {
                    parts.Add(path.Substring(start, i - start));
                    start = i + 1;
                }
            }
            parts.Add(path.Substring(start));
            return parts;
        }

        static bool MatchesDevice(string part, InputDevice device)
        {
            if (part == "*")
            {
                return true;
            }
            if (part.StartsWith("<") && part.EndsWith(">"))
            {
                string layout = part.Substring(1, part.Length - 2);
                for (Type t = device.GetType(); t != null && t != typeof(InputControl); t = t.BaseType)
                {
                    if (string.Equals(t.Name, layout, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
                return false;
            }
            return string.Equals(part, device.name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Past the device, a part matches only a wildcard, a #(display name) or the control's own
        /// name. A layout part such as &lt;Button&gt;, or a usage in braces, matches nothing here,
        /// although Unity's control paths accept both at any level.
        /// </summary>
        static bool MatchesChild(string part, InputControl control)
        {
            if (part == "*")
            {
                return true;
            }
            if (part.StartsWith("#(") && part.EndsWith(")"))
            {
                return string.Equals(part.Substring(2, part.Length - 3), control.displayName, StringComparison.OrdinalIgnoreCase);
            }
            return string.Equals(part, control.name, StringComparison.OrdinalIgnoreCase);
        }

        public static List<InputControl> Resolve(string path)
        {
            List<InputControl> found = new List<InputControl>();
            if (string.IsNullOrEmpty(path))
            {
                return found;
            }
            List<string> parts = Split(path);
            foreach (InputDevice device in InputSystem.devices)
            {
                if (!MatchesDevice(parts[0], device))
                {
                    continue;
                }
                List<InputControl> level = new List<InputControl> { device };
                for (int i = 1; i < parts.Count && level.Count > 0; i++)
                {
                    List<InputControl> next = new List<InputControl>();
                    foreach (InputControl control in level)
                    {
                        next.AddRange(control.m_Children.FindAll(c => MatchesChild(parts[i], c)));
                    }
                    level = next;
                }
                found.AddRange(level);
            }
            return found;
        }

        public static bool MatchesPrefix(string path, InputControl control)
        {
            if (string.IsNullOrEmpty(path) || control == null)
            {
                return false;
            }
            List<InputControl> chain = new List<InputControl>();
            for (InputControl c = control; c != null; c = c.parent)
            {
                chain.Insert(0, c);
            }
            List<string> parts = Split(path);
            if (parts.Count > chain.Count || !(chain[0] is InputDevice device) || !MatchesDevice(parts[0], device))
            {
                return false;
            }
            for (int i = 1; i < parts.Count; i++)
            {
                if (!MatchesChild(parts[i], chain[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public static string ToHumanReadableString(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            List<string> parts = Split(path);
            string last = parts[parts.Count - 1];
            if (last.StartsWith("#(") && last.EndsWith(")"))
            {
                return last.Substring(2, last.Length - 3);
            }
            List<InputControl> controls = Resolve(path);
            if (controls.Count > 0)
            {
                return controls[0].displayName;
            }
            last = last.Trim('<', '>');
            return last.Length == 0 ? last : char.ToUpperInvariant(last[0]) + last.Substring(1);
        }
    }
}
