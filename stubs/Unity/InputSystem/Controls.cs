// Stand-in for the Input System's button, key and vector controls: state set by the tests or the host, stamped with the frame.
using System;

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl : InputControl
    {
        bool m_Pressed;
        int m_PressFrame = -1;
        int m_ReleaseFrame = -1;

        public virtual bool isPressed => m_Pressed;

        public virtual bool wasPressedThisFrame => m_PressFrame == Time.frameCount;

        public virtual bool wasReleasedThisFrame => m_ReleaseFrame == Time.frameCount;

        public void Press()
        {
            if (!m_Pressed)
            {
                m_Pressed = true;
                m_PressFrame = Time.frameCount;
            }
        }

        public void Release()
        {
            if (m_Pressed)
            {
                m_Pressed = false;
                m_ReleaseFrame = Time.frameCount;
            }
        }
    }

    public class KeyControl : ButtonControl
    {
        public KeyControl(Key key, InputDevice owner)
        {
            keyCode = key;
            displayName = key.ToString();
            device = owner;
        }

        public Key keyCode { get; }
    }

    internal class AnyOfButtonsControl : ButtonControl
    {
        readonly ButtonControl[] m_Buttons;

        internal AnyOfButtonsControl(InputDevice owner, string name, params ButtonControl[] buttons)
        {
            m_Buttons = buttons;
            displayName = name;
            device = owner;
        }

        public override bool isPressed => Array.Exists(m_Buttons, b => b.isPressed);

        public override bool wasPressedThisFrame => isPressed && !Array.Exists(m_Buttons, b => (b.isPressed || b.wasReleasedThisFrame) && !b.wasPressedThisFrame);

        public override bool wasReleasedThisFrame => !isPressed && Array.Exists(m_Buttons, b => b.wasReleasedThisFrame);
    }

    public class Vector2Control : InputControl
    {
        Vector2 m_Value;

        internal Vector2Control(InputDevice owner, string name)
        {
            displayName = name;
            device = owner;
        }

        public Vector2 ReadValue() => m_Value;

        public Vector2 ReadDefaultValue() => default(Vector2);

        public void Set(Vector2 value)
        {
            m_Value = value;
        }
    }
}
