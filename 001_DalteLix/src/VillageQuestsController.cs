/*
 * Controller for village quests that reports each first completion as a village quest completion.
 */
using UnityEngine;

public class VillageQuestsController : CareActivityController
{
    [ContextMenu("Make All Cares of this Controller Available")]
    public override void MakeAllCaresAvailable()
    {
        base.MakeAllCaresAvailable();
    }

    /// <summary>
    /// Ignores caresNumber: every quest whose own check accepts is recorded as active, so the
    /// manager's request for 0 still opens quests.
    /// </summary>
    public override bool MakeCaresAvailable(uint caresNumber)
    {
        for (int i = 0; i < Cares.Count; ++i)
        {
            // Entries that are not quests are skipped.
            if (Cares[i] is CareActivityVillageQuest && (Cares[i] as CareActivityVillageQuest).TryToMakeAvailableThisEvent())
                AddToActivList(i);
        }

        return activCaresIndex.Count > 0;
    }

    protected override void NewCareCompleted(VillageCareObject activity)
    {
        base.NewCareCompleted(activity);
        CareQuestManager.Instance.CareCompletion(CareType.villageQuest);
    }
}
