// Stand-in for the Input System's InputControl, InputControl<TValue> and InputDevice: the base of the stand-in's controls and devices, named as in Unity so binding paths find them.
using System.Collections.Generic;
using UnityEngine.InputSystem.Layouts;

namespace UnityEngine.InputSystem
{
    public abstract partial class InputControl
    {
        internal readonly List<InputControl> m_Children = new List<InputControl>();

        public string name { get; internal set; }

        public string displayName { get; internal set; }

        public InputDevice device { get; internal set; }

        public InputControl parent { get; internal set; }

        public string path => parent == null ? "/" + name : parent.path + "/" + name;

        /// <summary>
        /// The layout is the C# type name, so a ButtonControl reports ButtonControl. Unity reports
        /// the registered layout name, such as Button.
        /// </summary>
        public string layout => GetType().Name;

        public abstract object ReadValueAsObject();

        public virtual float EvaluateMagnitude() => -1f;

        public override string ToString() => layout + ":" + path;

        internal TControl AddChild<TControl>(TControl control, string childName, string childDisplayName = null) where TControl : InputControl
        {
            control.name = childName;
            control.displayName = childDisplayName ?? childName;
            control.parent = this;
            control.SetDevice(device);
            m_Children.Add(control);
            return control;
        }

        void SetDevice(InputDevice owner)
        {
            device = owner;
            foreach (InputControl child in m_Children)
            {
                child.SetDevice(owner);
            }
        }

        internal void Changed()
        {
            InputSystem.OnControlChanged(this);
        }
    }

    public abstract class InputControl<TValue> : InputControl where TValue : struct
    {
        public abstract TValue ReadValue();

        public override object ReadValueAsObject() => ReadValue();
    }

    public partial class InputDevice : InputControl
    {
        public InputDevice()
        {
            device = this;
            name = GetType().Name;
            displayName = GetType().Name;
        }

        public InputDeviceDescription description { get; internal set; }

        public override object ReadValueAsObject() => null;

        public virtual void MakeCurrent()
        {
        }

        protected virtual void OnAdded()
        {
        }

        protected virtual void OnRemoved()
        {
        }

        internal void Added()
        {
            OnAdded();
        }

        internal void Removed()
        {
            OnRemoved();
        }
    }
}

namespace UnityEngine.InputSystem.Layouts
{
    public struct InputDeviceDescription
    {
        public string interfaceName { get; set; }
        public string deviceClass { get; set; }
        public string manufacturer { get; set; }
        public string product { get; set; }
        public string serial { get; set; }
        public string version { get; set; }
        public string capabilities { get; set; }

        public string ToJson()
        {
            return System.Text.Json.JsonSerializer.Serialize(new
            {
                @interface = interfaceName ?? string.Empty,
                type = deviceClass ?? string.Empty,
                product = product ?? string.Empty,
                serial = serial ?? string.Empty,
                version = version ?? string.Empty,
                manufacturer = manufacturer ?? string.Empty,
                capabilities = capabilities ?? string.Empty
            });
        }
    }
}
