// Stand-in for the Input System's Keyboard and Mouse: no device exists until a test or the host adds one with InputSystem.AddDevice.
using System;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class Keyboard : InputDevice
    {
        readonly KeyControl[] m_Keys = new KeyControl[(int)Key.OEM5];

        public Keyboard()
        {
            for (int i = 0; i < m_Keys.Length; i++)
            {
                m_Keys[i] = new KeyControl((Key)(i + 1), this);
            }
            altKey = new AnyOfButtonsControl(this, "Alt", this[Key.LeftAlt], this[Key.RightAlt]);
        }

        public static Keyboard current { get; internal set; }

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

        public ButtonControl altKey { get; }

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
    }

    public class Mouse : InputDevice
    {
        public Mouse()
        {
            leftButton = new ButtonControl { displayName = "Left Button", device = this };
            rightButton = new ButtonControl { displayName = "Right Button", device = this };
            position = new Vector2Control(this, "Position");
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
}
