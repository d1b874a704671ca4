// Stand-in for the Input System's InputActionRebindingExtensions: binding overrides that change which controls an action reads, display strings, and interactive rebinding that listens to the controls the tests or the host change.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public static class InputActionRebindingExtensions
    {
        public static void ApplyBindingOverride(this InputAction action, int bindingIndex, string path)
        {
            if (bindingIndex < 0 || bindingIndex >= action.m_Bindings.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(bindingIndex), $"Binding index {bindingIndex} is out of range for action '{action}' with {action.m_Bindings.Count} bindings");
            }
            InputBinding binding = action.m_Bindings[bindingIndex];
            binding.overridePath = path;
            action.m_Bindings[bindingIndex] = binding;
        }

        public static void RemoveAllBindingOverrides(this InputAction action)
        {
            for (int i = 0; i < action.m_Bindings.Count; i++)
            {
                InputBinding binding = action.m_Bindings[i];
                binding.overridePath = null;
                action.m_Bindings[i] = binding;
            }
        }

        public static string GetBindingDisplayString(this InputAction action, int bindingIndex)
        {
            if (bindingIndex < 0 || bindingIndex >= action.m_Bindings.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(bindingIndex));
            }
            InputBinding binding = action.m_Bindings[bindingIndex];
            if (!binding.isComposite)
            {
                return ControlPaths.ToHumanReadableString(binding.effectivePath);
            }
            List<string> parts = new List<string>();
            // Parts are joined in binding order with a slash. Unity instead uses the composite's
            // own display format, so a 2D vector bound up, down, left, right reads W/A/S/D there
            // but W/S/A/D here.
            for (int i = bindingIndex + 1; i < action.m_Bindings.Count && action.m_Bindings[i].isPartOfComposite; i++)
            {
                parts.Add(ControlPaths.ToHumanReadableString(action.m_Bindings[i].effectivePath));
            }
            return string.Join("/", parts);
        }

        public static RebindingOperation PerformInteractiveRebinding(this InputAction action, int bindingIndex = -1)
        {
            return new RebindingOperation(action, bindingIndex);
        }

        public sealed class RebindingOperation : IDisposable
        {
            readonly InputAction m_Action;
            readonly int m_BindingIndex;
            readonly List<string> m_MatchPaths = new List<string>();
            readonly List<string> m_ExcludePaths = new List<string>();
            readonly List<string> m_CancelPaths = new List<string>();
            float m_WaitForAnother;
            float m_MatchTime;
            Action<RebindingOperation> m_OnComplete;
            Action<RebindingOperation> m_OnCancel;

            internal RebindingOperation(InputAction action, int bindingIndex)
            {
                m_Action = action;
                m_BindingIndex = bindingIndex;
            }

            public InputAction action => m_Action;

            public InputControl selectedControl { get; private set; }

            public bool started { get; private set; }

            public bool completed { get; private set; }

            public bool canceled { get; private set; }

            public RebindingOperation WithControlsHavingToMatchPath(string path)
            {
                m_MatchPaths.Add(path);
                return this;
            }

            public RebindingOperation WithControlsExcluding(string path)
            {
                m_ExcludePaths.Add(path);
                return this;
            }

            public RebindingOperation WithCancelingThrough(string binding)
            {
                m_CancelPaths.Add(binding);
                return this;
            }

            public RebindingOperation OnMatchWaitForAnother(float seconds)
            {
                m_WaitForAnother = seconds;
                return this;
            }

            public RebindingOperation OnComplete(Action<RebindingOperation> callback)
            {
                m_OnComplete = callback;
                return this;
            }

            public RebindingOperation OnCancel(Action<RebindingOperation> callback)
            {
                m_OnCancel = callback;
                return this;
            }

            public RebindingOperation Start()
            {
                if (started)
                {
                    return this;
                }
                if (m_Action.enabled)
                {
                    throw new InvalidOperationException($"Cannot rebind action '{m_Action}' while it is enabled");
                }
                started = true;
                completed = false;
                canceled = false;
                selectedControl = null;
                InputSystem.s_Rebinds.Add(this);
                StandIn.Engine.AddLoopAction(Poll);
                return this;
            }

            public void Cancel()
            {
                if (!started)
                {
                    return;
                }
                Stop();
                canceled = true;
                m_OnCancel?.Invoke(this);
            }

            public void Dispose()
            {
                Stop();
            }

            void Stop()
            {
                started = false;
                InputSystem.s_Rebinds.Remove(this);
            }

            internal void OnControlChanged(InputControl control)
            {
                // Only a button that is pressed can be picked. Unity also accepts other controls,
                // such as sticks and axes, once their actuation passes the magnitude threshold.
                if (!(control is ButtonControl button) || !button.isPressed)
                {
                    return;
                }
                if (m_CancelPaths.Exists(p => ControlPaths.MatchesPrefix(p, control)))
                {
                    Cancel();
                    return;
                }
                if (m_ExcludePaths.Exists(p => ControlPaths.MatchesPrefix(p, control)))
                {
                    return;
                }
                if (m_MatchPaths.Count > 0 && !m_MatchPaths.Exists(p => ControlPaths.MatchesPrefix(p, control)))
                {
                    return;
                }
                selectedControl = control;
                m_MatchTime = Time.realtimeSinceStartup;
                if (m_WaitForAnother <= 0f)
                {
                    Complete();
                }
            }

            bool Poll()
            {
                if (!started)
                {
                    return false;
                }
                if (selectedControl != null && Time.realtimeSinceStartup - m_MatchTime >= m_WaitForAnother)
                {
                    Complete();
                    return false;
                }
                return true;
            }

            void Complete()
            {
                Stop();
                completed = true;
                if (m_BindingIndex >= 0)
                {
                    m_Action.ApplyBindingOverride(m_BindingIndex, "<" + selectedControl.device.layout + ">" + selectedControl.path.Substring(selectedControl.device.path.Length));
                }
                m_OnComplete?.Invoke(this);
            }
        }
    }
}
