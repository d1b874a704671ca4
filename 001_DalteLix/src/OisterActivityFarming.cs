/*
 * Farming building that collects grow slots from its hierarchy and tells each one, on placement,
 * whether a landlord is linked. It offers only the first-meeting dialog, and after that it
 * interrupts itself and stops being findable.
 */
using System.Collections;
using UnityEngine;

public class OisterActivityFarming : OisterActivityBuilding
{
    [Header("farmables")]
    [SerializeField]
    OisterGrowSlot[] slots = null;

    protected override void validateSource(bool force)
    {
        base.validateSource(force);
        // Rescans when no slots are held or when forced; setDirty runs only if the scan found any.
        if ((slots == null || slots.Length==0) || force)
        {
            // scan for this one in hierachy
            slots = transform.root.GetComponentsInChildren<OisterGrowSlot>(true);

            if (slots.Length!=0) { setDirty(); }
        }
    }

    public override void onBuildingPlaced()
    {
        base.onBuildingPlaced();

        foreach (var slot in slots)
        {
            // Runs after the base placement, so HasLandlordAssigned reflects only an already-held
            // landlord; a spawned one is assigned later by the coroutine.
            slot.reactBuildingPlaced(HasLandlordAssigned);
        }
    }
 
    protected override void evalInterruptions()
    {
        base.evalInterruptions();

        if (HasPlayedFirst())
        {
            // Once the first dialog is played, the activity is blocked and hidden from hints.
            pileInterruption("already talked", true);
            SetFindable(false);
        }
    }

    protected override void evalOverrides()
    {
        // The base overrides are not run here, so only the first-meeting dialog can be piled.
        if (HasPlayedFirst() == false)
        {
            pileOverrideDialog(building.BuildingSignature.dialog_activity.stump_activity_first);
            return;
        }
    }

    protected override IEnumerator ExecBuildingActivity()
    {
        yield return (null);

        SetFindable(false); // disable from hint viz & seealbe logic
    }

    protected override void ActivityEnded(ActivityAction act)
    {
        base.ActivityEnded(act);


    }

}
