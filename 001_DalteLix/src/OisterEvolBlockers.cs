/*
 * After the village is serialized, each event whose major condition is satisfied dematerializes
 * all of its listed blockers. Events that are not yet satisfied leave their blockers in place.
 */
using UnityEngine;

public class OisterEvolBlockers : TiniesVillageObject
{
    public EventBlockers[] events;
    [System.Serializable]
    public struct EventBlockers
    {
        public DataCondevMajor major;
        public OisterBase[] blockers;
    }

    protected override void onVillageSerialized()
    {
        base.onVillageSerialized();
        foreach (var ev in events)
        {
            if (ev.major.IsSatisfied)
            {
                foreach (var blocker in ev.blockers)
                {
                    blocker.dematerialize();
                }
            }
        }
    }
}
