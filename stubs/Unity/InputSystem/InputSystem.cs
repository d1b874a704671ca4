// Stand-in for the Input System's InputSystem class: the devices a test or the host adds; the engine stand-in's Reset removes them all.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public static partial class InputSystem
    {
        static readonly List<InputDevice> s_Devices = new List<InputDevice>();

        public static T AddDevice<T>() where T : InputDevice, new()
        {
            T device = new T();
            s_Devices.Add(device);
            device.MakeCurrent();
            return device;
        }

        public static void RemoveDevice(InputDevice device)
        {
            if (s_Devices.Remove(device))
            {
                device.Removed();
            }
        }

        public static void ResetDevices()
        {
            foreach (InputDevice device in s_Devices.ToArray())
            {
                RemoveDevice(device);
            }
            Keyboard.current = null;
            Mouse.current = null;
        }
    }
}
