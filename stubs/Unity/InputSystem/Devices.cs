// Stand-in for the Input System's Keyboard, Mouse, Gamepad and Touchscreen: no device exists until a test or the host adds one with InputSystem.AddDevice; their controls carry Unity's names, and a keyboard's key display names follow the layout set on it (QWERTY until then).
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public class Keyboard : InputDevice
    {
        static readonly string[] s_KeyNames = KeyNames();

        readonly KeyControl[] m_Keys = new KeyControl[(int)Key.OEM5];

        public Keyboard()
        {
            for (int i = 0; i < m_Keys.Length; i++)
            {
                Key key = (Key)(i + 1);
                m_Keys[i] = AddChild(new KeyControl(key), KeyName(key), KeyDisplayName(key));
            }
            anyKey = AddChild(new AnyOfButtonsControl(m_Keys), "anyKey", "Any Key");
            altKey = AddChild(new AnyOfButtonsControl(this[Key.LeftAlt], this[Key.RightAlt]), "alt", "Alt");
        }

        public static Keyboard current { get; internal set; }

        // The letters the keys of a French AZERTY layout print where they differ from QWERTY.
        static readonly Dictionary<Key, string> s_Azerty = new Dictionary<Key, string>
        {
            { Key.Q, "A" }, { Key.W, "Z" }, { Key.A, "Q" }, { Key.Z, "W" }, { Key.Semicolon, "M" }, { Key.M, "," }
        };

        // The OS keyboard layout, set by a host or test: "QWERTY" or "AZERTY".
        public void SetLayout(string layout)
        {
            foreach (KeyControl key in m_Keys)
            {
                key.displayName = layout == "AZERTY" && s_Azerty.TryGetValue(key.keyCode, out string shown) ? shown : KeyDisplayName(key.keyCode);
            }
        }

        public KeyControl this[Key key]
        {
            get
            {
                int index = (int)key - 1;
                if (index < 0 || index >= m_Keys.Length)
                {
                    throw new ArgumentOutOfRangeException(nameof(key));
                }
                return m_Keys[index];
            }
        }

        public ButtonControl anyKey { get; }

        public ButtonControl altKey { get; }

        /// <summary>
        /// Unity's Keyboard has such a property for every key, but only these eight exist here.
        /// Reach any other key through the indexer, as in this[Key.Space].
        /// </summary>
        public KeyControl aKey => this[Key.A];

        public KeyControl eKey => this[Key.E];

        public KeyControl qKey => this[Key.Q];

        public KeyControl enterKey => this[Key.Enter];

        public KeyControl equalsKey => this[Key.Equals];

        public KeyControl minusKey => this[Key.Minus];

        public KeyControl rightCtrlKey => this[Key.RightCtrl];

        public KeyControl rightShiftKey => this[Key.RightShift];

        public override void MakeCurrent()
        {
            base.MakeCurrent();
            current = this;
        }

        protected override void OnRemoved()
        {
            base.OnRemoved();
            if (current == this)
            {
                current = null;
            }
        }

        static string[] KeyNames()
        {
            string[] names = new string[(int)Key.OEM5 + 1];
            foreach (Key key in Enum.GetValues(typeof(Key)))
            {
                names[(int)key] ??= Enum.GetName(typeof(Key), key);
            }
            names[(int)Key.RightAlt] = nameof(Key.RightAlt);
            names[(int)Key.LeftMeta] = nameof(Key.LeftMeta);
            names[(int)Key.RightMeta] = nameof(Key.RightMeta);
            return names;
        }

        static string KeyName(Key key)
        {
            if (key >= Key.Digit1 && key <= Key.Digit0)
            {
                return key == Key.Digit0 ? "0" : (key - Key.Digit1 + 1).ToString();
            }
            string name = s_KeyNames[(int)key];
            return name.StartsWith("OEM") ? name : char.ToLowerInvariant(name[0]) + name.Substring(1);
        }

        /// <summary>
        /// Built from the enum name rather than from the OS as in Unity. A space goes before a
        /// capital or digit that follows a lowercase letter, so LeftShift gives Left Shift, Numpad1
        /// gives Numpad 1 and F1 stays F1.
        /// </summary>
        static string KeyDisplayName(Key key)
        {
            switch (key)
            {
                case Key.Backquote: return "`";
                case Key.Quote: return "'";
                case Key.Semicolon: return ";";
                case Key.Comma: return ",";
                case Key.Period: return ".";
                case Key.Slash: return "/";
                case Key.Backslash: return "\\";
                case Key.LeftBracket: return "[";
                case Key.RightBracket: return "]";
                case Key.Minus: return "-";
                case Key.Equals: return "=";
            }
            if (key >= Key.Digit1 && key <= Key.Digit0)
            {
                return KeyName(key);
            }
            string name = s_KeyNames[(int)key];
            System.Text.StringBuilder words = new System.Text.StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                if (i > 0 && char.IsLower(name[i - 1]) && (char.IsUpper(name[i]) || char.IsDigit(name[i])))
                {
                    words.Append(' ');
                }
                words.Append(name[i]);
            }
            return words.ToString();
        }
    }

    /// <summary>
    /// Only the left and right buttons and position exist here. Unity's Mouse also has
    /// middleButton, scroll, delta and more.
    /// </summary>
    public class Mouse : InputDevice
    {
        public Mouse()
        {
            leftButton = AddChild(new ButtonControl(), "leftButton", "Left Button");
            rightButton = AddChild(new ButtonControl(), "rightButton", "Right Button");
            position = AddChild(new Vector2Control(), "position", "Position");
        }

        public static Mouse current { get; internal set; }

        public ButtonControl leftButton { get; }

        public ButtonControl rightButton { get; }

        public Vector2Control position { get; }

        public override void MakeCurrent()
        {
            base.MakeCurrent();
            current = this;
        }

        protected override void OnRemoved()
        {
            base.OnRemoved();
            if (current == this)
            {
                current = null;
            }
        }
    }

    /// <summary>
    /// Only the controls built below exist here. Unity's Gamepad also has aliases such as aButton
    /// and crossButton, and motor control through SetMotorSpeeds.
    /// </summary>
    public class Gamepad : InputDevice
    {
        static readonly List<Gamepad> s_Gamepads = new List<Gamepad>();

        public Gamepad()
        {
            buttonSouth = AddChild(new ButtonControl(), "buttonSouth", "Button South");
            buttonNorth = AddChild(new ButtonControl(), "buttonNorth", "Button North");
            buttonEast = AddChild(new ButtonControl(), "buttonEast", "Button East");
            buttonWest = AddChild(new ButtonControl(), "buttonWest", "Button West");
            startButton = AddChild(new ButtonControl(), "start", "Start");
            selectButton = AddChild(new ButtonControl(), "select", "Select");
            leftShoulder = AddChild(new ButtonControl(), "leftShoulder", "Left Shoulder");
            rightShoulder = AddChild(new ButtonControl(), "rightShoulder", "Right Shoulder");
            leftTrigger = AddChild(new ButtonControl(), "leftTrigger", "Left Trigger");
            rightTrigger = AddChild(new ButtonControl(), "rightTrigger", "Right Trigger");
            leftStick = AddChild(new StickControl(), "leftStick", "Left Stick");
            rightStick = AddChild(new StickControl(), "rightStick", "Right Stick");
            leftStickButton = AddChild(new ButtonControl(), "leftStickPress", "Left Stick Press");
            rightStickButton = AddChild(new ButtonControl(), "rightStickPress", "Right Stick Press");
            dpad = AddChild(new DpadControl(), "dpad", "D-Pad");
        }

        public static Gamepad current { get; private set; }

        public static ReadOnlyArray<Gamepad> all => new ReadOnlyArray<Gamepad>(s_Gamepads.ToArray());

        public ButtonControl buttonSouth { get; }

        public ButtonControl buttonNorth { get; }

        public ButtonControl buttonEast { get; }

        public ButtonControl buttonWest { get; }

        public ButtonControl startButton { get; }

        public ButtonControl selectButton { get; }

        public ButtonControl leftShoulder { get; }

        public ButtonControl rightShoulder { get; }

        public ButtonControl leftTrigger { get; }

        public ButtonControl rightTrigger { get; }

        public StickControl leftStick { get; }

        public StickControl rightStick { get; }

        public ButtonControl leftStickButton { get; }

        public ButtonControl rightStickButton { get; }

        public DpadControl dpad { get; }

        public override void MakeCurrent()
        {
            base.MakeCurrent();
            current = this;
        }

        protected override void OnAdded()
        {
            base.OnAdded();
            s_Gamepads.Add(this);
        }

        protected override void OnRemoved()
        {
            base.OnRemoved();
            s_Gamepads.Remove(this);
            if (current == this)
            {
                current = null;
            }
        }
    }

    /// <summary>
    /// Only the ten touch controls exist here. Unity's Touchscreen also has primaryTouch and the
    /// pointer's position and press.
    /// </summary>
    public class Touchscreen : InputDevice
    {
        readonly TouchControl[] m_Touches = new TouchControl[10];

        public Touchscreen()
        {
            for (int i = 0; i < m_Touches.Length; i++)
            {
                m_Touches[i] = AddChild(new TouchControl(), "touch" + i, "Touch #" + i);
            }
        }

        public static Touchscreen current { get; private set; }

        public ReadOnlyArray<TouchControl> touches => new ReadOnlyArray<TouchControl>(m_Touches);

        public override void MakeCurrent()
        {
            base.MakeCurrent();
            current = this;
        }

        protected override void OnRemoved()
        {
            base.OnRemoved();
            if (current == this)
            {
                current = null;
            }
        }
    }
}
