// Stand-in for UnityEngine's legacy Input manager: there is no device, so nothing is pressed and there are no touches; a test or host may set keys, mouse buttons and the pointer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        T = 116,
        Y = 121
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public Vector2 position { get; set; }

        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly Dictionary<KeyCode, (bool down, int frame)> s_Keys = new Dictionary<KeyCode, (bool, int)>();
        static readonly Dictionary<int, (bool down, int frame)> s_MouseButtons = new Dictionary<int, (bool, int)>();

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Always false, and touches is always empty, unlike Unity, which reports the device's
        /// touch support and touches.
        /// </summary>
        public static bool touchSupported => false;

        public static Touch[] touches => Array.Empty<Touch>();

        public static bool GetKeyDown(KeyCode key) => s_Keys.TryGetValue(key, out var s) && s.down && s.frame == Time.frameCount;

        public static bool GetKeyUp(KeyCode key) => s_Keys.TryGetValue(key, out var s) && !s.down && s.frame == Time.frameCount;

        public static bool GetMouseButton(int button) => s_MouseButtons.TryGetValue(button, out var s) && (s.frame > Time.frameCount ? !s.down : s.down);

        public static bool GetMouseButtonDown(int button) => s_MouseButtons.TryGetValue(button, out var s) && s.down && s.frame == Time.frameCount;

        /// <summary>
        /// Not in Unity. The new state takes effect on the next frame, and GetKeyDown or GetKeyUp
        /// is true during that frame only.
        /// </summary>
        public static void SetKey(KeyCode key, bool down)
        {
            s_Keys[key] = (down, Time.frameCount + 1);
        }

        public static void SetMouseButton(int button, bool down)
        {
            s_MouseButtons[button] = (down, Time.frameCount + 1);
        }

        public static void SetMousePosition(Vector3 position)
        {
            mousePosition = position;
        }

        internal static void Reset()
        {
            s_Keys.Clear();
            s_MouseButtons.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
