// Stand-in for PlayMaker's FsmEvent: events are known by name.
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
    public class FsmEvent
    {
        static readonly Dictionary<string, FsmEvent> s_Events = new Dictionary<string, FsmEvent>();

        public FsmEvent(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public static FsmEvent Finished => GetFsmEvent("FINISHED");

        public static FsmEvent GetFsmEvent(string eventName)
        {
            if (!s_Events.TryGetValue(eventName, out FsmEvent e))
            {
                e = new FsmEvent(eventName);
                s_Events[eventName] = e;
            }
            return e;
        }

        public override string ToString() => Name;
    }
}
