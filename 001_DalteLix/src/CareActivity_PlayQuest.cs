/*
 * Ties a village quest activity to CareQuestManager's first-completion event. SubToObjectiv
 * subscribes OnQuestProgress, and the same handler is removed on success or on early miome unload.
 * While the quest is available, the quest giver shows a "Play" panel whose progress text is
 * refreshed on each event and hidden when the activity stops.
 */
using UnityEngine;
using MackySoft.SerializeReferenceExtensions;

public class CareActivity_PlayQuest : CareActivityVillageQuest
{
    public override void onMiomeUnloadEarly()
    {
        base.onMiomeUnloadEarly();

        var quest = CareQuestManager.Instance;
        quest.OnPlayableFirstCompletion -= OnQuestProgress;
    }

    [ContextMenu("Make Quest Available")]
    public override void MakeAvailable()
    {
        base.MakeAvailable();

        activityQuestGiver.ShowActivityInfo("Play", ProgressInfo());
    }

    protected override void SubToObjectiv()
    {
        var quest = CareQuestManager.Instance;
        quest.OnPlayableFirstCompletion += OnQuestProgress;
    }

    public override void LaunchLogic()
    {

    }

    public override void OnQuestProgress()
    {
        base.OnQuestProgress();
        activityQuestGiver.UpdateActivityInfo(ProgressInfo());
    }

    public override void OnActivitySuccess()
    {
        var quest = CareQuestManager.Instance;
        quest.OnPlayableFirstCompletion -= OnQuestProgress;
        
        base.OnActivitySuccess();
    }

    public override void OnActivityStop()
    {
        base.OnActivityStop();

        activityQuestGiver.HideActivityInfo();
    }

    protected virtual string ProgressInfo()
    {
        // Plain concatenation, so progress 3 against objective 5 reads "3/5".
        return questProgress + "/" + questObjectiv;
    }
}
