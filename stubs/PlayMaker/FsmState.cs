// Stand-in for PlayMaker's FsmState and FsmTransition: a state holds its actions and its transitions by event name.
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
    public class FsmState
    {
        internal readonly List<FsmStateAction> m_Actions = new List<FsmStateAction>();
        internal readonly List<FsmTransition> m_Transitions = new List<FsmTransition>();

        internal FsmState(Fsm fsm, string name)
        {
            Fsm = fsm;
            Name = name;
        }

        public string Name { get; }

        public Fsm Fsm { get; }

        internal FsmTransition FindTransition(string eventName)
        {
            foreach (FsmTransition t in m_Transitions)
            {
                if (t.EventName == eventName)
                {
                    return t;
                }
            }
            return null;
        }
    }

    public class FsmTransition
    {
        public FsmEvent FsmEvent { get; set; }

        public string ToState { get; set; }

        public string EventName => FsmEvent?.Name ?? "";
    }
}
