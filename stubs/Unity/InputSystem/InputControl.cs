// Stand-in for the Input System's InputControl and InputDevice: the base of the stand-in's controls and devices.
namespace UnityEngine.InputSystem
{
    public partial class InputControl
    {
        public string displayName { get; internal set; }

        public InputDevice device { get; internal set; }
    }

    public partial class InputDevice : InputControl
    {
        public InputDevice()
        {
            device = this;
            displayName = GetType().Name;
        }

        public virtual void MakeCurrent()
        {
        }

        protected virtual void OnRemoved()
        {
        }

        internal void Removed()
        {
            OnRemoved();
        }
    }
}
