/*
 * Village quests count progress toward questObjectiv. Becoming available shows and enables the
 * quest giver, hooks its interaction to ShowBubbleFeedback and lets the subclass subscribe to
 * whatever advances the objective. Each OnQuestProgress adds one and marks the save dirty. Once
 * progress reaches the objective while the event is not done, it reports success and gives the
 * reward. Stopping hides the giver and unhooks it, and progress is persisted through the serialize
 * and deserialize pair.
 */
using System;
using UnityEngine;
using fwp.save;
using fwp.industries.facebook;

public abstract class CareActivityVillageQuest : CareActivityEvent, iTiniesSavable, IFacebook
{
    // Save
    [Serializable]
    public class VillageQuestSaveData : SaveBlobBase
    {
        public uint questProgress;

        public VillageQuestSaveData(iSaveSerializer serializer) : base(serializer){}
    }

    /// <summary>
    /// Cached blob, created on first need and reused by every later serialize call.
    /// </summary>
    private VillageQuestSaveData saveDataQuest;

    // Parameters
    [Header("VillageQuest Common")]
    [Tooltip("Merly that appear when this quest is Available in the village. Show Quest feadback when talking with him.")]
    [SerializeField]
    protected OisterCareActivityGiver activityQuestGiver;

    [Tooltip("Valeur � atteindre pour completer l'objectif de quete")]
    [SerializeField]
    protected uint questObjectiv = 3;
    [Tooltip("Valeur de progression de l'objectif de quete")]
    [SerializeField]
    [ReadOnly]
    protected uint questProgress;


    [SerializeField]
    protected VillageQuestReward questReward;

    protected override void setupInternalEarly()
    {
        if (!HardLock)
        {
            base.setupInternalEarly();

            activityType = "VillageQuest_";

            TinyFacebook.sub<CareActivityVillageQuest>(this);
        }
    }

    public override bool InitializeObject()
    {
        bool success = base.InitializeObject();

        CareActivitiesShowManager.Instance.SubscribeVillageQuest(this, success);

        return success;
    }

    public override void MakeAvailable()
    {
        base.MakeAvailable();

        ActivateQuestGiver();

        SubToObjectiv();
    }

    protected abstract void SubToObjectiv();

    // Called when the matching objective has been reached, to increase progress
    public virtual void OnQuestProgress()
    {
        IncreaseQuestProgress();

        // Example: with an objective of 3, progress goes 1, 2, 3, and on the third call 3 >= 3
        // completes the quest. IsDone turns true only in OnActivityStop, so it is the stop, not
        // the success, that ends further completions.
        if (IsDone==false && questProgress >= questObjectiv)
        {
            QuestComplete();
        }
    }

    protected void IncreaseQuestProgress()
    {
        // Progress keeps counting past the objective; nothing caps it.
        questProgress++;

        SaveMgr.SaveRuntime?.setDirty();
    }

    protected virtual void QuestComplete()
    {
        OnActivitySuccess();
    }

    public override void OnActivitySuccess()
    {
        base.OnActivitySuccess();

        questReward?.GiveReward();
    }

    public override void OnActivityStop()
    {
        base.OnActivityStop();

        DesactivateQuestGiver();
    }

    protected virtual void ActivateQuestGiver()
    {
        activityQuestGiver.ShowTiny(true);
        activityQuestGiver.SetFindable(true);
        // Added on each MakeAvailable and removed in DesactivateQuestGiver, so availability and
        // stop should alternate, or the feedback runs more than once per interaction.
        activityQuestGiver.onInteraction += ShowBubbleFeedback;
    }

    protected virtual void DesactivateQuestGiver()
    {
        activityQuestGiver.ShowTiny(false);
        activityQuestGiver.SetFindable(false);
        activityQuestGiver.onInteraction -= ShowBubbleFeedback;
    }

    /// <summary>
    /// Called in ActivateQuestGiver
    /// </summary>
    /// <param name="questGiver">Lanravex who give the quest</param>
    protected virtual void ShowBubbleFeedback(OisterCareActivableTiny questGiver) { }

    // Save
    public override iSaveBlob serialize()
    {
        if(saveDataQuest == null)
            saveDataQuest = new VillageQuestSaveData(this);
        
        // Copies the live progress into the cached blob on each save.
        saveDataQuest.questProgress = questProgress;

        return saveDataQuest;
    }

    public override void deserialize(iSaveBlob blob)
    {
        saveDataQuest = blob as VillageQuestSaveData;
        
        // A missing blob, or one of another type, leaves questProgress as it is and starts a fresh
        // blob for the next save.
        if(saveDataQuest == null)
        {
            saveDataQuest = new VillageQuestSaveData(this);
            return;
        }

        questProgress = saveDataQuest.questProgress;
    }

    protected override string getStamp()
    {
        return "[CareActivity VillageQuest] ";
    }

    public override string stringify()
    {
        var text = base.stringify();

        return text + "\nquestProgress? " + questProgress +
            "\nquestObjectiv? " + questObjectiv;
    }
}
