/*
 * Controller for village events, kept sorted by their cycle parameter, that opens at most one
 * event per request. Opening normally goes through each event's own TryToMakeAvailableThisEvent,
 * scanning in cycle order and stopping at the first one that accepts. MakeCareAvailable_specific
 * instead looks up Cares by the VillageEvent value and can force an event on, activating its
 * GameObject and initialising it first. Each first completion is reported as a village event
 * completion.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VillageEventsController : CareActivityController
{
    [ContextMenu("Make All Cares of this Controller Available")]
    public override void MakeAllCaresAvailable()
    {
        base.MakeAllCaresAvailable();
    }

    protected override void validateSource(bool force = false)
    {
        base.validateSource(force);

        // Collects events including inactive children and sorts them by cycle; OrderBy is stable,
        // so events sharing a cycle keep hierarchy order.
        var orderedList = new List<CareActivityVillageEvent>(GetComponentsInChildren<CareActivityVillageEvent>(true)).OrderBy(evt => evt.eventVillageParams.cycle);

        // From here every entry is a CareActivityVillageEvent, which TryMakeEventAvailable relies
        // on.
        Cares = new List<VillageCareObject>(orderedList);
    }

    /// <summary>
    /// Returns the first event in cycle order that accepts, or null; at most one event is opened.
    /// </summary>
    public CareActivityVillageEvent SearchForEventToMakeAvailable()
    {
        for (int i = 0; i < Cares.Count; ++i)
        {
            var evt = TryMakeEventAvailable(i);

            if (evt)
                return evt;
        }

        return null;
    }

    /// <summary>
    /// Ignores caresNumber and opens at most one event, the same way as
    /// SearchForEventToMakeAvailable.
    /// </summary>
    public override bool MakeCaresAvailable(uint caresNumber)
    {
        for (int i = 0; i < Cares.Count; ++i)
        {
            var evt = TryMakeEventAvailable(i);

            if (evt)
                return true;
        }

        return activCaresIndex.Count > 0;
    }

    public virtual CareActivityVillageEvent MakeCareAvailable_specific(VillageEvent villageEvent, bool forceAvailable)
    {
        // The enum value is used as a position in the cycle-sorted list, so enum order must match
        // that sorting.
        int indexEvent = (int)villageEvent;

        if (forceAvailable)
            return MakeEventAvailable(indexEvent);

        return TryMakeEventAvailable(indexEvent);
    }

    /// <summary>
    /// Activates the GameObject and initialises the event before making it available, without
    /// asking the event whether it accepts.
    /// </summary>
    public CareActivityVillageEvent MakeEventAvailable(int activityIndex)
    {
        VillageCareObject evt = Cares[activityIndex];

        evt.gameObject.SetActive(true);
        evt.InitializeObject();
        evt.MakeAvailable();

        AddToActivList(activityIndex);

        return evt as CareActivityVillageEvent;
    }

    private List<CareActivityVillageEvent> ConvertCaresIntoEvents(List<VillageCareObject> caresList)
    {
        List<CareActivityVillageEvent> orderedList = new List<CareActivityVillageEvent>();


        foreach (VillageCareActivity care in caresList)
        {
            if (care is CareActivityVillageEvent)
                orderedList.Add(care as CareActivityVillageEvent);
        }

        return orderedList.OrderBy(evt => evt.eventVillageParams.cycle).ToList();
    }

    /// <summary>
    /// Records the index only when the event accepts; otherwise returns null and changes nothing
    /// here.
    /// </summary>
    private CareActivityVillageEvent TryMakeEventAvailable(int index)
    {
        var evt = Cares[index] as CareActivityVillageEvent;

        if (evt.TryToMakeAvailableThisEvent())
        {
            AddToActivList(index);

            return evt;
        }

        return null;
    }

    protected override void NewCareCompleted(VillageCareObject activity)
    {
        base.NewCareCompleted(activity);
        CareQuestManager.Instance.CareCompletion(CareType.villageEvent);
    }

#region CONTEXT MENU:

    /// <summary>
    /// Debug menu entries that each force one event on.
    /// </summary>
    [ContextMenu("LaunchTuto")]
    private void LaunchTuto()
    {
        MakeCareAvailable_specific(VillageEvent.Tuto, true);
    }

    [ContextMenu("LaunchBanquet")]
    private void LaunchBanquet()
    {
        MakeCareAvailable_specific(VillageEvent.Banquet, true);
    }

    [ContextMenu("LaunchFish")]
    private void LaunchFish()
    {
        MakeCareAvailable_specific(VillageEvent.Fish, true);
    }

    [ContextMenu("LaunchHideSeek")]
    private void LaunchHideSeek()
    {
        MakeCareAvailable_specific(VillageEvent.HideSeek, true);
    }

    [ContextMenu("LaunchLandslide")]
    private void LaunchLandslide()
    {
        MakeCareAvailable_specific(VillageEvent.Landslide, true);
    }

    [ContextMenu("LaunchStorm")]
    private void LaunchStorm()
    {
        MakeCareAvailable_specific(VillageEvent.Storm, true);
    }

    [ContextMenu("LaunchWaldo")]
    private void LaunchWaldo()
    {
        MakeCareAvailable_specific(VillageEvent.Waldo, true);
    }
#endregion
}
