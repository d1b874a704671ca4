// Stand-in for PlayMaker's Fsm: states with their actions and transitions, run on events and on the owner's frames. The graph is made in the editor, so here a host or a test builds it (AddState, AddTransition, StartState).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class Fsm
    {
        const int MaxLoopCount = 1000;

        readonly List<FsmState> m_States = new List<FsmState>();
        FsmState m_SwitchTo;
        int m_Busy;
        bool m_Awake;
        internal bool m_Stopped;

        public string Name { get; set; } = "FSM";

        public MonoBehaviour Owner { get; internal set; }

        public GameObject GameObject => Owner != null ? Owner.gameObject : null;

        public FsmVariables Variables { get; } = new FsmVariables();

        public string StartState { get; set; }

        public FsmState ActiveState { get; private set; }

        public string ActiveStateName => ActiveState != null ? ActiveState.Name : "";

        public bool Started { get; private set; }

        public FsmState AddState(string name, params FsmStateAction[] actions)
        {
            FsmState state = new FsmState(this, name);
            m_States.Add(state);
            StartState ??= name;
            foreach (FsmStateAction action in actions)
            {
                action.Init(this, state);
                state.m_Actions.Add(action);
            }
            if (m_Awake)
            {
                AwakeActions();
            }
            return state;
        }

        public void AddTransition(string fromState, string eventName, string toState)
        {
            FsmState from = GetState(fromState) ?? throw new ArgumentException("No state named " + fromState, nameof(fromState));
            from.m_Transitions.Add(new FsmTransition { FsmEvent = FsmEvent.GetFsmEvent(eventName), ToState = toState });
        }

        public FsmState GetState(string stateName)
        {
            return m_States.Find(s => s.Name == stateName);
        }

        public void Start()
        {
            FsmState start = GetState(StartState);
            if (start == null)
            {
                return;
            }
            AwakeActions();
            Started = true;
            m_Stopped = false;
            m_SwitchTo = start;
            if (m_Busy == 0)
            {
                Run();
            }
        }

        public void Stop()
        {
            Halt();
            m_Stopped = true;
        }

        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent != null)
            {
                ProcessEvent(fsmEvent.Name);
            }
        }

        internal void ProcessEvent(string eventName)
        {
            if (string.IsNullOrEmpty(eventName) || (!Started && !TryStart()) || m_SwitchTo != null || ActiveState == null)
            {
                return;
            }
            // Only the active state's own transitions are searched; PlayMaker's global
            // transitions, which answer an event from any state, have no counterpart in this stub.
            FsmTransition transition = ActiveState.FindTransition(eventName);
            FsmState to = transition != null ? GetState(transition.ToState) : null;
            if (to == null)
            {
                return;
            }
            m_SwitchTo = to;
            if (m_Busy == 0)
            {
                Run();
            }
        }

        /// <summary>
        /// Only Update is driven here; PlayMaker also gives actions fixed-update and late-update
        /// callbacks, which this stub does not run.
        /// </summary>
        internal void Update()
        {
            if (!Started && !TryStart())
            {
                return;
            }
            FsmState state = ActiveState;
            m_Busy++;
            try
            {
                foreach (FsmStateAction action in state.m_Actions.ToArray())
                {
                    if (action.Enabled && action.m_Entered && !action.Finished)
                    {
                        action.OnUpdate();
                    }
                    if (m_SwitchTo != null || ActiveState != state)
                    {
                        break;
                    }
                }
            }
            finally
            {
                m_Busy--;
            }
            CheckFinished();
            Run();
        }

        internal void ActionFinished(FsmStateAction action)
        {
            if (m_Busy == 0 && action.State == ActiveState && ActiveState != null)
            {
                CheckFinished();
                Run();
            }
        }

        internal void AwakeActions()
        {
            m_Awake = true;
            foreach (FsmState state in m_States.ToArray())
            {
                foreach (FsmStateAction action in state.m_Actions.ToArray())
                {
                    if (!action.m_Awoken)
                    {
                        action.m_Awoken = true;
                        action.Awake();
                    }
                }
            }
        }

        // Leaves the active state without marking the FSM stopped: it starts again from its start state when it next runs.
        internal void Halt()
        {
            ExitActive();
            Started = false;
            m_SwitchTo = null;
        }

        internal Fsm CopyFor(MonoBehaviour owner)
        {
            Fsm copy = new Fsm { Name = Name, StartState = StartState, Owner = owner };
            Dictionary<NamedVariable, NamedVariable> map = new Dictionary<NamedVariable, NamedVariable>();
            foreach (NamedVariable v in Variables.m_Variables)
            {
                NamedVariable c = v.Copy();
                map[v] = c;
                copy.Variables.m_Variables.Add(c);
            }
            foreach (FsmState state in m_States)
            {
                FsmState s = copy.AddState(state.Name, state.m_Actions.ConvertAll(a => a.Copy(map)).ToArray());
                foreach (FsmTransition t in state.m_Transitions)
                {
                    s.m_Transitions.Add(new FsmTransition { FsmEvent = t.FsmEvent, ToState = t.ToState });
                }
            }
            return copy;
        }

        bool TryStart()
        {
            if (!m_Stopped && ((object)Owner == null || Owner.isActiveAndEnabled))
            {
                Start();
            }
            return Started;
        }

        void Run()
        {
            for (int loops = 0; m_SwitchTo != null; loops++)
            {
                if (loops == MaxLoopCount)
                {
                    Debug.LogError("Loop count exceeded maximum: " + MaxLoopCount + " (" + Name + ")", GameObject);
                    Stop();
                    return;
                }
                FsmState to = m_SwitchTo;
                m_SwitchTo = null;
                m_Busy++;
                try
                {
                    ExitActive();
                    if (!Started)
                    {
                        return;
                    }
                    ActiveState = to;
                    foreach (FsmStateAction action in to.m_Actions)
                    {
                        action.Finished = false;
                        action.m_Entered = false;
                    }
                    foreach (FsmStateAction action in to.m_Actions.ToArray())
                    {
                        if (action.Enabled)
                        {
                            action.m_Entered = true;
                            action.OnEnter();
                        }
                        if (m_SwitchTo != null || ActiveState != to)
                        {
                            break;
                        }
                    }
                }
                finally
                {
                    m_Busy--;
                }
                CheckFinished();
            }
        }

        void CheckFinished()
        {
            if (m_SwitchTo != null || !Started || ActiveState == null)
            {
                return;
            }
            foreach (FsmStateAction action in ActiveState.m_Actions)
            {
                if (action.Enabled && !action.Finished)
                {
                    return;
                }
            }
            FsmTransition transition = ActiveState.FindTransition(FsmEvent.Finished.Name);
            if (transition != null)
            {
                m_SwitchTo = GetState(transition.ToState);
            }
        }

        // Events sent while a state is being left are not followed.
        void ExitActive()
        {
            FsmState old = ActiveState;
            ActiveState = null;
            if (old == null)
            {
                return;
            }
            foreach (FsmStateAction action in old.m_Actions.ToArray())
            {
                if (action.m_Entered)
                {
                    action.m_Entered = false;
                    action.OnExit();
                }
            }
        }
    }
}
