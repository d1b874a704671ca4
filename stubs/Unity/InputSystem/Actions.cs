// Stand-in for the Input System's actions (InputAction, InputActionMap, InputBinding, the setup extensions): an enabled action follows the controls its effective binding paths find on the added devices and raises started, performed and canceled when one of them changes.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button,
        PassThrough
    }

    public enum InputActionPhase
    {
        Disabled,
        Waiting,
        Started,
        Performed,
        Canceled
    }

    public struct InputBinding
    {
        public InputBinding(string path, string action = null)
        {
            this.path = path;
            this.action = action;
            name = null;
            overridePath = null;
            isComposite = false;
            isPartOfComposite = false;
        }

        public string name { get; set; }
        public string path { get; set; }
        public string overridePath { get; set; }
        public string action { get; set; }
        public bool isComposite { get; set; }
        public bool isPartOfComposite { get; set; }
        public string effectivePath => overridePath ?? path;

        public override string ToString() => (action != null ? action + ":" : string.Empty) + effectivePath;
    }

    /// <summary>
    /// Unity's InputAction also offers polling, such as ReadValue, triggered, WasPressedThisFrame
    /// and a phase property. Here the state shows only through enabled and the three events.
    /// </summary>
    public sealed class InputAction
    {
        /// <summary>
        /// This context has only action, control, phase and ReadValue. Unity's context also has
        /// time, duration, interaction and ReadValueAsButton, among other members.
        /// </summary>
        public struct CallbackContext
        {
            readonly object m_Value;

            internal CallbackContext(InputAction action, InputControl control, InputActionPhase phase, object value)
            {
                this.action = action;
                this.control = control;
                this.phase = phase;
                m_Value = value;
            }

            public InputAction action { get; }

            public InputControl control { get; }

            public InputActionPhase phase { get; }

            public TValue ReadValue<TValue>() where TValue : struct
            {
                if (m_Value == null)
                {
                    return default(TValue);
                }
                if (m_Value is TValue value)
                {
                    return value;
                }
                throw new InvalidOperationException($"Cannot read value of type '{typeof(TValue).Name}' from control '{control?.path}' bound to action '{action}' (control is a '{control?.layout}' with value type '{m_Value.GetType().Name}')");
            }
        }

        struct Source
        {
            public float magnitude;
            public object value;
            public InputControl control;
            public bool touched;
        }

        internal readonly List<InputBinding> m_Bindings = new List<InputBinding>();
        InputActionPhase m_Phase = InputActionPhase.Disabled;
        object m_LastValue;
        InputControl m_ActiveControl;

        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null)
        {
            this.name = name;
            this.type = type;
            if (binding != null)
            {
                m_Bindings.Add(new InputBinding(binding, name));
            }
        }

        public string name { get; }

        public InputActionType type { get; }

        public InputActionMap actionMap { get; internal set; }

        public bool enabled => m_Phase != InputActionPhase.Disabled;

        public ReadOnlyArray<InputBinding> bindings => new ReadOnlyArray<InputBinding>(m_Bindings.ToArray());

        public event Action<CallbackContext> started;

        public event Action<CallbackContext> performed;

        public event Action<CallbackContext> canceled;

        public void Enable()
        {
            if (enabled)
            {
                return;
            }
            m_Phase = InputActionPhase.Waiting;
            m_LastValue = null;
            m_ActiveControl = null;
            InputSystem.s_EnabledActions.Add(this);
        }

        public void Disable()
        {
            if (!enabled)
            {
                return;
            }
            InputSystem.s_EnabledActions.Remove(this);
            InputActionPhase phase = m_Phase;
            m_Phase = InputActionPhase.Disabled;
            if (phase == InputActionPhase.Started || phase == InputActionPhase.Performed)
            {
                canceled?.Invoke(new CallbackContext(this, m_ActiveControl, InputActionPhase.Canceled, null));
            }
        }

        internal void Forget()
        {
            InputSystem.s_EnabledActions.Remove(this);
            m_Phase = InputActionPhase.Disabled;
        }

        public override string ToString() => actionMap != null ? actionMap.name + "/" + name : name;

        internal void OnControlChanged(InputControl changed)
        {
            List<Source> sources = Evaluate(changed);
            int best = -1;
            bool bound = false;
            for (int i = 0; i < sources.Count; i++)
            {
                bound |= sources[i].touched;
                if (best < 0 || sources[i].magnitude > sources[best].magnitude || (sources[i].magnitude == sources[best].magnitude && sources[i].touched && !sources[best].touched))
                {
                    best = i;
                }
            }
            if (!bound)
            {
                return;
            }
            if (type == InputActionType.PassThrough)
            {
                m_ActiveControl = changed;
                m_Phase = InputActionPhase.Performed;
                performed?.Invoke(new CallbackContext(this, changed, InputActionPhase.Performed, changed.ReadValueAsObject()));
                return;
            }
            Source top = sources[best];
            bool actuated = type == InputActionType.Button ? top.magnitude >= 0.5f : top.magnitude > 0f;
            if (actuated)
            {
                bool waiting = m_Phase == InputActionPhase.Waiting;
                if (!waiting && Equals(top.value, m_LastValue))
                {
                    return;
                }
                m_ActiveControl = top.control;
                m_LastValue = top.value;
                if (waiting)
                {
                    m_Phase = InputActionPhase.Started;
                    started?.Invoke(new CallbackContext(this, top.control, InputActionPhase.Started, top.value));
                    if (m_Phase != InputActionPhase.Started)
                    {
                        return;
                    }
                }
                else if (type == InputActionType.Button)
                {
                    return;
                }
                m_Phase = InputActionPhase.Performed;
                performed?.Invoke(new CallbackContext(this, top.control, InputActionPhase.Performed, top.value));
            }
            else if (m_Phase == InputActionPhase.Started || m_Phase == InputActionPhase.Performed)
            {
                m_Phase = InputActionPhase.Waiting;
                m_LastValue = null;
                InputControl control = m_ActiveControl ?? changed;
                m_ActiveControl = null;
                canceled?.Invoke(new CallbackContext(this, control, InputActionPhase.Canceled, top.value));
            }
        }

        List<Source> Evaluate(InputControl changed)
        {
            List<Source> sources = new List<Source>();
            for (int i = 0; i < m_Bindings.Count; i++)
            {
                InputBinding binding = m_Bindings[i];
                if (binding.isPartOfComposite)
                {
                    continue;
                }
                if (!binding.isComposite)
                {
                    foreach (InputControl control in ControlPaths.Resolve(binding.effectivePath))
                    {
                        sources.Add(new Source { magnitude = control.EvaluateMagnitude(), value = control.ReadValueAsObject(), control = control, touched = Contains(control, changed) });
                    }
                    continue;
                }
                // Every composite is read here as a 2D vector from parts named up, down, left and
                // right, whatever its composite string, and it is normalized unless zero. So up
                // and right held fully give about (0.71, 0.71). Unity picks the composite type,
                // such as 1DAxis or 2DVector, from that string. Here, parts with any other name,
                // such as positive or negative, add nothing.
                Source composite = new Source();
                float up = 0f, down = 0f, left = 0f, right = 0f, strongest = 0f;
                for (int j = i + 1; j < m_Bindings.Count && m_Bindings[j].isPartOfComposite; j++)
                {
                    foreach (InputControl control in ControlPaths.Resolve(m_Bindings[j].effectivePath))
                    {
                        float m = Mathf.Max(0f, control.EvaluateMagnitude());
                        bool touched = Contains(control, changed);
                        composite.touched |= touched;
                        if (composite.control == null || m > strongest || (touched && m >= strongest))
                        {
                            composite.control = control;
                            strongest = m;
                        }
                        switch (m_Bindings[j].name?.ToLowerInvariant())
                        {
                            case "up": up = Mathf.Max(up, m); break;
                            case "down": down = Mathf.Max(down, m); break;
                            case "left": left = Mathf.Max(left, m); break;
                            case "right": right = Mathf.Max(right, m); break;
                        }
                    }
                }
                Vector2 vector = new Vector2(right - left, up - down);
                if (vector != Vector2.zero)
                {
                    vector = vector.normalized;
                }
                composite.value = vector;
                composite.magnitude = vector.magnitude;
                sources.Add(composite);
            }
            return sources;
        }

        static bool Contains(InputControl bound, InputControl changed)
        {
            for (InputControl c = changed; c != null; c = c.parent)
            {
                if (c == bound)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public sealed class InputActionMap
    {
        internal readonly List<InputAction> m_Actions = new List<InputAction>();

        public InputActionMap(string name = null)
        {
            this.name = name;
        }

        public string name { get; }

        public bool enabled => m_Actions.Exists(a => a.enabled);

        public void Enable()
        {
            foreach (InputAction action in m_Actions)
            {
                action.Enable();
            }
        }

        public void Disable()
        {
            foreach (InputAction action in m_Actions)
            {
                action.Disable();
            }
        }

        /// <summary>
        /// Matches action names only, ignoring case. Unity also accepts the action's ID in this
        /// argument.
        /// </summary>
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            InputAction action = m_Actions.Find(a => string.Equals(a.name, actionNameOrId, StringComparison.OrdinalIgnoreCase));
            if (action == null && throwIfNotFound)
            {
                throw new ArgumentException($"No action '{actionNameOrId}' in map '{name}'", nameof(actionNameOrId));
            }
            return action;
        }

        public override string ToString() => name;
    }

    public static class InputActionSetupExtensions
    {
        public struct BindingSyntax
        {
        }

        public struct CompositeSyntax
        {
            readonly InputAction m_Action;

            internal CompositeSyntax(InputAction action)
            {
                m_Action = action;
            }

            public CompositeSyntax With(string name, string binding)
            {
                m_Action.m_Bindings.Add(new InputBinding(binding, m_Action.name) { name = name, isPartOfComposite = true });
                return this;
            }
        }

        /// <summary>
        /// There is no check for a null or empty name here, which Unity rejects with an
        /// ArgumentException.
        /// </summary>
        public static InputAction AddAction(this InputActionMap map, string name, InputActionType type = InputActionType.Value, string binding = null)
        {
            if (map.FindAction(name) != null)
            {
                throw new InvalidOperationException($"Cannot add action with duplicate name '{name}' to set '{map.name}'");
            }
            InputAction action = new InputAction(name, type, binding) { actionMap = map };
            map.m_Actions.Add(action);
            return action;
        }

        /// <summary>
        /// Returns an empty BindingSyntax, so nothing can be chained onto the new binding. Unity's
        /// BindingSyntax offers calls such as WithInteractions and WithGroup.
        /// </summary>
        public static BindingSyntax AddBinding(this InputAction action, string path)
        {
            action.m_Bindings.Add(new InputBinding(path, action.name));
            return new BindingSyntax();
        }

        public static CompositeSyntax AddCompositeBinding(this InputAction action, string composite)
        {
            action.m_Bindings.Add(new InputBinding(composite, action.name) { name = composite, isComposite = true });
            return new CompositeSyntax(action);
        }
    }
}
