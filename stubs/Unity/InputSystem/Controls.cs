// Stand-in for the Input System's controls: values set by the tests or the host (Press, Release, Set), stamped with the frame; every change reaches the enabled actions bound to the control.
using System;

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl : InputControl<float>
    {
        float m_Value;
        int m_PressFrame = -1;
        int m_ReleaseFrame = -1;

        public virtual bool isPressed => m_Value >= 0.5f;

        public virtual bool wasPressedThisFrame => m_PressFrame == Time.frameCount;

        public virtual bool wasReleasedThisFrame => m_ReleaseFrame == Time.frameCount;

        public override float ReadValue() => m_Value;

        public override float EvaluateMagnitude() => Mathf.Abs(ReadValue());

        public void Press()
        {
            Set(1f);
        }

        public void Release()
        {
            Set(0f);
        }

        /// <summary>
        /// Unity controls have no such setter. Here an unchanged value returns at once, and
        /// crossing 0.5 either way stamps the current frame for wasPressedThisFrame or
        /// wasReleasedThisFrame.
        /// </summary>
        public void Set(float value)
        {
            if (value == m_Value)
            {
                return;
            }
            bool wasPressed = isPressed;
            m_Value = value;
            if (!wasPressed && isPressed)
            {
                m_PressFrame = Time.frameCount;
            }
            else if (wasPressed && !isPressed)
            {
                m_ReleaseFrame = Time.frameCount;
            }
            Changed();
        }
    }

    public class KeyControl : ButtonControl
    {
        public KeyControl(Key key)
        {
            keyCode = key;
        }

        public Key keyCode { get; }
    }

    internal class AnyOfButtonsControl : ButtonControl
    {
        readonly ButtonControl[] m_Buttons;

        internal AnyOfButtonsControl(params ButtonControl[] buttons)
        {
            m_Buttons = buttons;
        }

        public override float ReadValue() => isPressed ? 1f : 0f;

        public override bool isPressed => Array.Exists(m_Buttons, b => b.isPressed);

        public override bool wasPressedThisFrame => isPressed && !Array.Exists(m_Buttons, b => (b.isPressed || b.wasReleasedThisFrame) && !b.wasPressedThisFrame);

        public override bool wasReleasedThisFrame => !isPressed && Array.Exists(m_Buttons, b => b.wasReleasedThisFrame);
    }

    public class Vector2Control : InputControl<Vector2>
    {
        Vector2 m_Value;

        public override Vector2 ReadValue() => m_Value;

        public override float EvaluateMagnitude() => ReadValue().magnitude;

        public virtual void Set(Vector2 value)
        {
            if (value == m_Value)
            {
                return;
            }
            m_Value = value;
            Changed();
        }
    }

    /// <summary>
    /// This stick has no x, y, up, down, left or right child controls, unlike Unity's StickControl.
    /// </summary>
    public class StickControl : Vector2Control
    {
    }

    public class DpadControl : Vector2Control
    {
        public DpadControl()
        {
            up = AddChild(new ButtonControl(), "up", "Up");
            down = AddChild(new ButtonControl(), "down", "Down");
            left = AddChild(new ButtonControl(), "left", "Left");
            right = AddChild(new ButtonControl(), "right", "Right");
        }

        public ButtonControl up { get; }

        public ButtonControl down { get; }

        public ButtonControl left { get; }

        public ButtonControl right { get; }

        public override Vector2 ReadValue() => new Vector2(right.ReadValue() - left.ReadValue(), up.ReadValue() - down.ReadValue());

        public override void Set(Vector2 value)
        {
            up.Set(Mathf.Max(0f, value.y));
            down.Set(Mathf.Max(0f, -value.y));
            left.Set(Mathf.Max(0f, -value.x));
            right.Set(Mathf.Max(0f, value.x));
        }
    }

    /// <summary>
    /// Only press and position children exist here. Unity's TouchControl also has phase, delta,
    /// touchId and more.
    /// </summary>
    public class TouchControl : InputControl<Vector2>
    {
        public TouchControl()
        {
            press = AddChild(new ButtonControl(), "press", "Press");
            position = AddChild(new Vector2Control(), "position", "Position");
        }

        public ButtonControl press { get; }

        public Vector2Control position { get; }

        public override Vector2 ReadValue() => position.ReadValue();
    }
}
