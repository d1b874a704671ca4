/*
 * Controller for cleanable zones that reports each first completion to the care quest manager and
 * can reset all its zones.
 */
using UnityEngine;

public class CleanableController : CareActivityController
{
    public void InitializeAllCleanables()
    {
        // Casts every care to VillageCleanableZone.
        foreach (var item in Cares)
        {
            (item as VillageCleanableZone).InitializeCleanables();
        }
    }

    [ContextMenu("Make All Cares of this Controller Available")]
    public override void MakeAllCaresAvailable()
    {
        base.MakeAllCaresAvailable();
    }

    protected override void NewCareCompleted(VillageCareObject activity)
    {
        base.NewCareCompleted(activity);
        CareQuestManager.Instance.CareCompletion(CareType.cleanableZone);
    }
}
