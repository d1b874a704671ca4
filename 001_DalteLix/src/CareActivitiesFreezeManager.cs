/*
 * Pauses or resumes the village around one care activity. SetupVillageActivities scans the loaded
 * scenes and caches the tinies, village progress objects, care activities, activity buildings and
 * the exploration travel object. FreezeAll then walks those caches in a fixed order: it
 * deactivates tinies, freezes activities and objects, flags buildings as in a care event and hides
 * travel. Passing false reverses each step. The caches must be filled before FreezeAll, because
 * the Lock methods iterate them directly.
 */
using UnityEngine;

public class CareActivitiesFreezeManager : OisterBase
{
    public static CareActivitiesFreezeManager Instance;

    /// <summary>
    /// The tiny whose signature equals this one stays active while every other tiny is frozen.
    /// </summary>
    [SerializeField] private SignatureTiny activeTinySignature;
    [SerializeField, ReadOnly] private BrainCritterTiny[] tiniesInVillage;
    [SerializeField, ReadOnly] private VillageProgressObject[] oisifsInVillage;
    [SerializeField, ReadOnly] private VillageCareActivity[] activitiesInVillage;
    [SerializeField, ReadOnly] private OisterActivityBuilding[] buildingsActivities;
    [SerializeField, ReadOnly] private OisterTravelToExplo oisterTravel; 

    protected override void build()
    {
        base.build();
        // The first instance to build becomes the shared Instance, and any later copy destroys
        // itself, so only one manager drives freezing.
        if (Instance == null) { Instance = this; }
        else { destroy(); }
    }

    /// <summary>
    /// This can also be run from the Inspector context menu, so the caches can be filled and
    /// serialized in edit mode. It returns this so a caller can chain FreezeAll.
    /// </summary>
    [ContextMenu("Setup Freezables")]
    public CareActivitiesFreezeManager SetupVillageActivities()
    {
        tiniesInVillage = FindObjectsByType<BrainCritterTiny>(FindObjectsSortMode.None);
        oisifsInVillage = FindObjectsByType<VillageProgressObject>(FindObjectsSortMode.None);
        activitiesInVillage = FindObjectsByType<VillageCareActivity>(FindObjectsSortMode.None);
        buildingsActivities = FindObjectsByType<OisterActivityBuilding>(FindObjectsSortMode.None);
        oisterTravel = FindAnyObjectByType<OisterTravelToExplo>();

        return this;
    }

    public void FreezeAll(bool freeze, VillageCareActivity[] activitiesToIgnore)
    {
        LockTinies(freeze);
        LockOisifs(freeze);
        LockCareActivities(freeze, activitiesToIgnore);
        LockBuildings(freeze);
        AllowTravelExplo(freeze);
    }

    private void AllowTravelExplo(bool allow)
    {
        // The travel object is found lazily when the cache is empty, so freezing still reaches it
        // if setup never located it.
        if (oisterTravel == null)
        {
            oisterTravel = FindAnyObjectByType<OisterTravelToExplo>();
        }

        // Travel is findable only while unfrozen: FreezeAll(true) passes true here, which becomes
        // SetFindable(false).
        oisterTravel.SetFindable(!allow);
    }


    [ContextMenu("Freeze Tinies")]
    private void FreezeTinies()
    {
        LockTinies(true);
    }

    [ContextMenu("UnFreeze Tinies")]
    private void UnFreezeTinies()
    {
        LockTinies(false);
    }

    private void LockTinies(bool freeze)
    {
        foreach (var tiny in tiniesInVillage)
        {
            if (tiny == null)
            {
                DebugFreezeState(null);
                continue;
            }

            // The active tiny keeps its state. Every other tiny is deactivated on freeze and
            // reactivated on unfreeze.
            if (tiny.signature == activeTinySignature) continue;

            tiny.gameObject.SetActive(!freeze);
        }
    }

    private void LockOisifs(bool freeze)
    {
        foreach (var oisif in oisifsInVillage)
        {
            if (oisif == null)
            {
                DebugFreezeState(null);
                continue;
            }

            if (oisif is VillageEvent_OisifSimple) continue; // trop complex pour le gugusse.. geré ça en amonts avec le tuto controller.

            // Freezing affects only objects that are currently active in the village, but
            // unfreezing calls UnFreeze on every object that isn't skipped, whatever its state.
            if (oisif.IsVillageActive() && freeze)
            {
                oisif.Freeze();
            }
            else if(!freeze)
            {
                oisif.UnFreeze();
            }
        }
    }

    private void LockCareActivities(bool freeze, VillageCareActivity[] activitiesToIgnore)
    {
        foreach (var activity in activitiesInVillage)
        {
            if (activity == null)
            {
                DebugFreezeState(null);
                continue;
            }

            bool dontFreezeActivity = false;
            // This is a linear scan using Unity object equality. An activity listed here is
            // neither frozen nor unfrozen.
            for(int i = 0 ; i < activitiesToIgnore.Length ; i++)
            {
                if (activity != activitiesToIgnore[i]) continue;

                dontFreezeActivity = true;
                break;
            }

            if (dontFreezeActivity) continue;

            if (activity.IsVillageActive() && freeze)
            {
                activity.Freeze();
            }
            else if (!freeze)
            {
                activity.UnFreeze();
            }
        }
    }

    private void LockBuildings(bool freeze)
    {
        foreach (var building in buildingsActivities)
        {
            if (building == null)
            {
                DebugFreezeState(null);
                continue;
            }

            // Each building is flagged for the length of the event. Soil buildings keep their
            // findability unchanged.
            building.IsInCareEvent = freeze;

            if (!building.IsBuildingSoil)
            {
                building.SetFindable(!freeze);
            }
        }
    }

    protected override string getStamp()
    {
        return "[CareActivity FreezeManager] ";
    }

    private void DebugFreezeState(GameObject target)
    {
    }
}
