/*
 * Groups a hand-filled list of CareActivity_Cleanable objects into one zone. After village
 * serialization, and only if at least one cleanable is unlocked, it initializes the soiling of
 * every active cleanable. The zone counts as active when any of them reports soiling. It then
 * registers that result with the show manager and, if active, makes itself and each active
 * cleanable available.
 */
using System.Collections.Generic;
using UnityEngine;

public class VillageCleanableZone : VillageCareObject
{
    #region [Region] Fields:
    [Header("Zone Activity Objects")]
    [Tooltip("Liste de tout les cleanables de cette zone. A remplir manuelement")]
    [SerializeField] private List<CareActivity_Cleanable> cleanables;
    #endregion
    #region [Region] Methods:

    protected override void setupInternalEarly()
    {
        base.setupInternalEarly();

        if (HardLock) return;

        activityType = "CleanableZone";

        TinyFacebook.sub<VillageCleanableZone>(this);
    }

    protected override void onVillageSerialized()
    {
        base.onVillageSerialized();

        if (HardLock) return;

        InitializeObject();
    }

    public override bool InitializeObject()
    {
        // A zone with an empty list, or with every cleanable locked, is neither registered nor
        // initialized.
        if (!IsContentUnlock()) return false;
        bool found = base.InitializeObject();
        CareActivitiesShowManager.Instance.SubscribeCleanableZone(this, found);
        if (found) MakeAvailable();
        return found;
    }

    private bool IsContentUnlock()
    {
        bool isUnlock = false;
        foreach (var cleanable in this.cleanables)
        {
            if (cleanable.IsUnlock())
                isUnlock = true;
        }
        return isUnlock;
    }

    // determine si la zone est active ou pas
    public override bool IsVillageActive()
    {
        // This both assigns and returns, so every call re-runs InitializeSoiling on each active
        // cleanable and overwrites the flag.
        return this.isVillageActive = InitializeCleanables();
    }

    // Compute if cleanables are active or not
    public bool InitializeCleanables()
    {
        bool hasActiveCleanable = false;
        // There is no early exit: every active cleanable is initialized, even after one has
        // already reported soiling.
        for (int i = 0; i < cleanables.Count; i++)
            if (cleanables[i].gameObject.activeInHierarchy && cleanables[i].InitializeSoiling())
                hasActiveCleanable = true;

        return hasActiveCleanable;
    }

    [ContextMenu("MakeAvailable")]
    public override void MakeAvailable()
    {
        base.MakeAvailable();
        // Inactive cleanables are skipped; for each cleanable that was not yet active, its
        // MakeAvailable raises its soil level.
        foreach (var cleanable in cleanables)
            if (cleanable.gameObject.activeInHierarchy)
                cleanable.MakeAvailable();
    }

    protected override string getStamp() { return "[CareObject CleanableZone] "; }
    public override string stringify()
    {
        var str = base.stringify();
        str += "\nconnected cleanables? " + cleanables.Count;

        return str;
    }
    #endregion
}
