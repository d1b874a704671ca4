/*
 * Drives the fishing contest minigame. SetupEvent takes the event's fishing activity and builds
 * the objective UI with the summed goals. It also shows the start and hint dialog objects,
 * teleports the player once its brain is ready, makes the fishing activity and deco NPCs available
 * and hides the boat. A single treasure catch wins: OnFishedTreasure sets the fished count to the
 * full objective total, so GameWon becomes true. On launch the start dialog plays before the base
 * launch routine, and the objectives are shown afterwards for displayDuration.
 * MovePlayerTowardsQuestGiver, StopEventDialog and ReleaseEvent are public ending steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OisterMinigame_FishingContest : OisterMinigameVillageEvent
{
    [Header("FishingContest")]
    [SerializeField] private CareActivity_Fishing fishingActivity = null;
    /// <summary>
    /// Set in SetupEvent with an as-cast from fishingActivity.Minigame, so it is null when that
    /// minigame is another type.
    /// </summary>
    private OisterMinigame_FishingForEvent fishingActivityMinigame = null;
    [SerializeField] CareEvent_OisifSimple[] decoOisifs = null;
    [SerializeField] GameObject decoNPCParent = null;
    [SerializeField] private GameObject treasureObj = null;
    [Header("Position")]
    [SerializeField] private Transform playerStartPos = null;
    [SerializeField] private Transform endPos = null;
    [SerializeField] private Transform[] endSpots = null;

    [Header("Dialogs")]
    [SerializeField] private string start_uid = "care_event_fishingcontest_start";
    [SerializeField] private string end_uid = "care_event_fishingcontest_end";

    [Space]
    [SerializeField] private OisterNpcDialogs startDialog = null;
    [SerializeField, ReadOnly] private BrainBase startNPCBrain = null;
    [Space]
    [SerializeField] private OisterNpcDialogs hintDialog = null;
    [SerializeField, ReadOnly] private BrainBase hintNPCBrain = null;

    [Header("objectifs")]
    [Tooltip("Liste des objectifs � accomplir lors de cet Event (utilis� pour l'UI)")][SerializeField] private CareObjective[] objectives = null;
    [Tooltip("Dur�ee d'affichage du feedback des objectifs")][SerializeField] private float displayDuration = 1.5f;
    /// <summary>
    /// Progress toward the objective. validateSource and PrepareEvent reset it to 0, and
    /// OnFishedTreasure sets it to fishedObjective.
    /// </summary>
    [SerializeField, ReadOnly] private int fished = 0;
    /// <summary>
    /// Sum of all objective goals, computed in SetupEvent. A value of zero or below makes GameWon
    /// return false.
    /// </summary>
    [SerializeField, ReadOnly] private int fishedObjective = 0;
    /// <summary>
    /// Copied into objectives[0].goal by validateSource. For example, 3 here gives the first
    /// objective a goal of 3, and with only that objective fishedObjective becomes 3.
    /// </summary>
    [SerializeField] private int nbrOfActivitiesToEndEvent = 3;

    CareEvent_FishingBoatFlag boat = null;
    CareEventUI careEventUI = null;


    /// <summary>
    /// Needs at least one objective, because index 0 is written before the base validation runs.
    /// </summary>
    protected override void validateSource(bool force)
    {
        objectives[0].goal = nbrOfActivitiesToEndEvent;
        fished = 0;
        fishedObjective = 0;

        base.validateSource(force);
    }

    public override void ReinitializeAnimation()
    {
    }

    public void SetupEvent(CareActivity_Fishing _fishing)
    {
        fishingActivity = _fishing;
        fishingActivityMinigame = fishingActivity.Minigame as OisterMinigame_FishingForEvent;

        // Finds the CareEventUI on the first setup and reuses the cached reference afterwards.
        careEventUI = careEventUI == null ? FindAnyObjectByType<CareEventUI>() : careEventUI;
        careEventUI.SetupObjectiveUI(objectives);

        // Resets and then sums every goal. For example, goals 3 and 2 give fishedObjective 5.
        fishedObjective = 0;
        foreach (CareObjective objective in objectives)
        {
            fishedObjective += objective.goal;
        }

        PrepareEventStartDialog();

        PrepareEvent();
    }

    void PrepareEventStartDialog()
    {
        startDialog.gameObject.SetActive(true);
        hintDialog.gameObject.SetActive(true);

        StartCoroutine(TeleportPlayerToStart());
    }
    IEnumerator TeleportPlayerToStart()
    {
        // Waits until the player brain reports IsReadyDelayed before teleporting it to
        // playerStartPos.
        yield return new WaitUntil(() => LanravexController.BrainGetter.Get().IsReadyDelayed);

        LanravexController.TeleportPlayerMerlie(playerStartPos, TicoutOrder.Flip.Left);
    }
    IEnumerator CheckPlayerStartPos()
    {
        yield return new WaitForSeconds(1);

        if (Vector3.Distance(LanravexController.BrainGetter.Get().transform.position, playerStartPos.position) > 5)
        {
            StartCoroutine(TeleportPlayerToStart());
        }
    }

    void TeleportQuestGiverToNearestSpot(Transform player)
    {
        Transform nearest = null;
        float minDistance = float.MaxValue;

        foreach (Transform spot in endSpots)
        {
            float distance = Vector2.Distance(spot.position, player.position);
            if (distance < minDistance)
            {
                minDistance = distance;
                nearest = spot;
            }
        }

        // Teleports the start NPC to the end spot closest in 2D to player. If endSpots is empty,
        // nearest stays null.
        LanravexController.Teleport1Merlie(startNPCBrain, nearest, TicoutOrder.Flip.Left);
    }

    /// <summary>
    /// Hides the quest giver from being found, flips its visual and teleports the player to endPos.
    /// After 0.75 s it moves endPos beside the quest giver and makes the player walk there. The
    /// coroutine ends only once the player is within 2.5 units of that point.
    /// </summary>
    public IEnumerator MovePlayerTowardsQuestGiver(bool flipQuestGiver)
    {
        if (startNPCBrain == null)
        {
            // Falls back to the start dialog's talker when no brain is cached yet.
            startNPCBrain = startDialog.Talker;
        }

        startDialog.SetFindable(false);
        startNPCBrain.Appearance.FlipVisual(flipQuestGiver);

        var playerTransform = LanravexController.BrainGetter.Get().transform;

        LanravexController.TeleportPlayerMerlie(endPos, TicoutOrder.Flip.Right);

        yield return new WaitForSeconds(0.75f);

        // Moves the endPos Transform itself, so it keeps this new position after the routine.
        endPos.position = GetOffsetPosition(playerTransform, startNPCBrain.transform, 2);
        LanravexController.MovePlayerMerlie(endPos);

        while (Vector2.Distance(playerTransform.position, endPos.position) > 2.5f)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Returns a point offset units from `to`, on the side where `from` lies, at to's height. For
    /// example, from.x 10, to.x 4 and offset 2 give x 6, while from.x 1 gives x 2. Equal x values
    /// give Mathf.Sign(0) = 1, which picks the right side.
    /// </summary>
    private Vector2 GetOffsetPosition(Transform from, Transform to, float offset)
    {
        float directionSign = Mathf.Sign(from.position.x - to.position.x); // returns -1 or 1


        return new Vector2(to.position.x + (directionSign * offset), to.position.y);
    }


    public IEnumerator DisplayObjectives()
    {
        ShowObjectiveUI(true);
        yield return new WaitForSeconds(displayDuration);
        ShowObjectiveUI(false);
    }
    void ShowObjectiveUI(bool show)
    {
        careEventUI.ShowObjectiveUI(show);
    }

    protected override void OnGameLaunch()
    {
        base.OnGameLaunch();
    }
    protected override IEnumerator OnGameLaunch_routine()
    {
        // The start dialog must finish before the base launch routine runs. The objectives are
        // shown only after that routine.
        yield return StartEventDialog();
        yield return base.OnGameLaunch_routine();
        yield return DisplayObjectives();
    }
    void PrepareEvent()
    {
        // Without a fishing activity the setup only logs and subscribes to nothing.
        if (fishingActivity != null)
        {
            fished = 0;

            fishingActivity.MakeAvailable();
            // Subscribed on each setup. OnFishedTreasure removes the handler after the first
            // catch.
            fishingActivityMinigame.onTreasureFished += OnFishedTreasure;

            ShowOthersNPC();

            // The search includes inactive objects, so a hidden boat is still found. The boat
            // stays hidden during the contest, and ReleaseEvent shows it again.
            boat = FindAnyObjectByType<CareEvent_FishingBoatFlag>(FindObjectsInactive.Include);
            boat?.gameObject.SetActive(false);
        }
        else
        {
            Debug.Log("fishing activity is not set");
        }
    }

    void ShowOthersNPC()
    {
        decoNPCParent.SetActive(true);
        foreach (var item in decoOisifs)
        {
            item.MakeAvailable();
        }
    }
    void HideOthersNPC()
    {
        decoNPCParent.SetActive(false);
        foreach (var item in decoOisifs)
        {
            item.MakeUnavailable();
        }
    }

    /// <summary>
    /// One treasure completes the objective: fished jumps to the full total, so GameWon becomes
    /// true and the UI shows 0 remaining.
    /// </summary>
    void OnFishedTreasure()
    {
        fished = fishedObjective;
        fishingActivityMinigame.onTreasureFished -= OnFishedTreasure;

        treasureObj.SetActive(false);

        UpdateUI(0);
    }
    /// <summary>
    /// Sends remaining = fishedObjective - fished for objective 0. For example, 5 minus 5 gives 0.
    /// </summary>
    void UpdateUI(float delay)
    {
        var objectiveIndex = 0;
        var remaining = fishedObjective - fished;
        var translationDuration = 3.65f;
        careEventUI.UpdateObjectiveUI(objectiveIndex, remaining, delay, translationDuration);
    }
    protected override bool GameWon()
    {
        // A goal total of zero never counts as a win, even though fished (0) would equal it.
        if (fishedObjective <= 0)
            return false;

        return fished >= fishedObjective;
    }
    public IEnumerator StartEventDialog()
    {
        // The dialog manager's completion callback sets this flag, and the coroutine waits until
        // it does.
        bool dialogFinished = false;

        TiniesDialogMgr.Instance.callDialogByUid(start_uid, () =>
        {
            dialogFinished = true;
        });

        yield return new WaitUntil(() => dialogFinished);
    }
    public IEnumerator StopEventDialog()
    {
        bool dialogFinished = false;

        // Caches the talkers so DematerializeNPC can dematerialize them later.
        startNPCBrain = startDialog.Talker;
        hintNPCBrain = hintDialog.Talker;

        TiniesDialogMgr.Instance.callDialogByUid(end_uid, () =>
        {
            dialogFinished = true;
        });

        yield return new WaitUntil(() => dialogFinished);
    }
    public void ReleaseEvent()
    {
        DematerializeNPC();
        HideOthersNPC();

        // Shows the boat again if PrepareEvent found one.
        boat?.gameObject.SetActive(true);
    }
    void DematerializeNPC()
    {
        startDialog.gameObject.SetActive(false);
        hintDialog.gameObject.SetActive(false);
        // Null brains are skipped. Brains are cached only by StopEventDialog or
        // MovePlayerTowardsQuestGiver.
        startNPCBrain?.dematerialize();
        hintNPCBrain?.dematerialize();
    }
    public void PreventPlayerDrowning()
    {
        // Calls ExitFluid on the player brain's KappaSubmergenceInfo capacity.
        LanravexController.BrainGetter.Get().GetCapacityOfType<KappaSubmergenceInfo>().ExitFluid();
    }

    protected override string getStamp()
    {
        return "[OisterMinigame FishingContest] ";
    }
}
