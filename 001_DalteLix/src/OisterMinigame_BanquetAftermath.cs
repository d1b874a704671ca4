/*
 * Runs a village event in which the player wakes a set of sleeping tinies. SetupEvent builds the
 * objective UI and sums the objective goals into the target count. It then makes each wake-up
 * activity and the decorative idlers available, and teleports the player once the player brain is
 * ready. Launch plays the start dialog, the base launch and a brief objective display. Each
 * wake-up completion raises the counter and refreshes the UI, and GameWon compares the counter
 * with the target. Outro helpers bring the player and quest giver together, play the end dialog,
 * then hide and dematerialize everything.
 */
using System.Collections;
using Cinemachine;
using UnityEngine;

public class OisterMinigame_BanquetAftermath : OisterMinigameVillageEvent
{
    #region Fields & Properties
    [Header("Specific Activity")]
    [SerializeField] private GameObject decoOisifsParent;
    [SerializeField] private CareEvent_OisifSimple[] decoOisifs;
    [SerializeField] private CareActivity_WakeUp[] wakeUpTinyOisters;

    [Header("Position")]
    [SerializeField] private Transform playerStartPos;
    [SerializeField] private Transform endPos;
    [SerializeField] private Transform[] endSpots;

    [Space]
    [SerializeField] private OisterNpcDialogs startDialog;
    /// <summary>
    /// Filled lazily from startDialog.Talker by the movement coroutines and refreshed in
    /// StopEventDialog; DematerializeNPC uses it.
    /// </summary>
    [SerializeField, ReadOnly] private BrainBase startNPCBrain;

    [Space]
    [SerializeField] private OisterNpcDialogs hintDialog;
    [SerializeField, ReadOnly] private BrainBase hintNPCBrain;


    [Header("Dialogs")]
    [SerializeField] string start_uid = "care_event_cuicuite_start";
    [SerializeField] string end_uid = "care_event_cuicuite_end";


    [Header("Objectives")]
    [Tooltip("Liste des objectifs à accomplir lors de cet Event (utilisé pour l'UI)")]
    [SerializeField] private CareObjective[] objectives;

    /// <summary>
    /// Number of wake-up activities completed since the last PrepareEvent.
    /// </summary>
    [SerializeField, ReadOnly] private int wakeUpTinies;
    /// <summary>
    /// Target count, summed from all objective goals in SetupEvent.
    /// </summary>
    [SerializeField, ReadOnly] private int wakeUpTiniesObjective;

    private CareEventUI careEventUI;

    [Tooltip("Durée d'affichage du feedback des objectifs")]
    [SerializeField] float displayDuration = 1.5f;
    #endregion

    #region Setup
    /// <summary>
    /// Needs at least one objective: objectives[0].goal is overwritten with the number of wake-up
    /// activities, so five activities give a goal of 5.
    /// </summary>
    protected override void validateSource(bool force)
    {
        //Setup Objectives
        objectives[0].goal = wakeUpTinyOisters.Length;

        wakeUpTinies = 0;
        wakeUpTiniesObjective = 0;

        //setup others element of the event
        base.validateSource(force);
    }

    /// <summary>
    /// Left empty, so ReinitializeAnimation has no effect for this minigame.
    /// </summary>
    public override void ReinitializeAnimation()
    {
    }

    public void SetupEvent()
    {
        //Setup UI most important because localisation issues
        if (careEventUI == null)
            careEventUI = FindAnyObjectByType<CareEventUI>();
        // FindAnyObjectByType runs only while the cached UI is null; later setups reuse it.
        // DisplayObjectives and UpdateUI depend on this having run.
        careEventUI.SetupObjectiveUI(objectives);

        // Reset before summing so repeated setups don't accumulate; goals of 4 and 2 give a target
        // of 6.
        wakeUpTiniesObjective = 0;
        foreach (CareObjective objective in objectives)
            wakeUpTiniesObjective += objective.goal;

        PrepareEvent();
        PrepareEventStartDialog();

    }

    /// <summary>
    /// Setup All Activities of the Event
    /// </summary>
    private void PrepareEvent()
    {
        // Counter reset before subscribing, so a new setup starts from zero woken tinies.
        wakeUpTinies = 0;

        //Setup OisterActivities
        foreach (CareActivity_WakeUp wakeUpActivity in wakeUpTinyOisters)
        {
            wakeUpActivity.MakeAvailable();
            // Removing before adding keeps exactly one subscription per activity even if
            // PrepareEvent runs more than once.
            wakeUpActivity.OnComplete -= OnWakeUpTiny;
            wakeUpActivity.OnComplete += OnWakeUpTiny;
        }

        // The parent is activated before the decorations are made available; HideAll deactivates
        // it again.
        decoOisifsParent.SetActive(true);
        foreach (CareEvent_OisifSimple decoOisif in decoOisifs)
            decoOisif.MakeAvailable();
    }

    /// <summary>
    /// Move the player to start position + Start the StartDialog
    /// </summary>
    void PrepareEventStartDialog()
    {
        //activate Dialogs
        startDialog.gameObject.SetActive(true);
        hintDialog.gameObject.SetActive(true);
        StartCoroutine(TeleportPlayerToStart());
    }

    private IEnumerator TeleportPlayerToStart()
    {
        // Polls each frame until the player brain reports IsReadyDelayed, then teleports the
        // player to playerStartPos facing left.
        yield return new WaitUntil(() => LanravexController.BrainGetter.Get().IsReadyDelayed);
        LanravexController.TeleportPlayerMerlie(playerStartPos, TicoutOrder.Flip.Left);
    }
    #endregion

    #region Moving NPC/Player for the event
    /// <summary>
    /// Teleport the player, then move it toward the Quest Giver
    /// </summary>
    /// <returns></returns>
    public IEnumerator MovePlayerTowardsQuestGiver()
    {
        if (startNPCBrain == null)
            startNPCBrain = startDialog.Talker;

        //disable the QuestGiver interaction
        startDialog.SetFindable(false);

        // Read before the teleport; since it is the player's Transform, the later distance checks
        // see the teleported and moving position.
        var playerTransform = LanravexController.BrainGetter.Get().transform;

        LanravexController.TeleportPlayerMerlie(endPos, TicoutOrder.Flip.Left);

        // The offset target is computed only after this pause, from the player's position after
        // the teleport.
        yield return new WaitForSeconds(0.75f);

        // endPos is a shared scene Transform, overwritten here and in MoveQuestGiverTowardsPlayer.
        // The player is placed 2 units from the quest giver, and the loop below ends once they are
        // within 2.5 units of that point.
        endPos.position = GetOffsetPosition(playerTransform, startNPCBrain.transform, 2);
        LanravexController.MovePlayerMerlie(endPos);

        //Wait until the end of movement
        while (Vector2.Distance(playerTransform.position, endPos.position) > 2.5f)
            yield return null;
    }

    /// <summary>
    /// Move Quest Giver toward the player, player stay where he is.
    /// </summary>
    /// <returns></returns>
    public IEnumerator MoveQuestGiverTowardsPlayer(bool teleport = false)
    {
        if (startNPCBrain == null)
            startNPCBrain = startDialog.Talker;

        // The selection queued here is removed only after the quest giver has arrived.
        TinySelector.instance.queueSelection(this, true);

        var playerTransform = LanravexController.BrainGetter.Get().transform;

        //Teleport to closest endpoint and wait a sec before starting anims
        if (teleport)
        {
            // With teleport set, the quest giver first jumps to the endSpot nearest the player,
            // then waits one second before walking.
            TeleportQuestGiverToNearestSpot(playerTransform);
            yield return new WaitForSeconds(1); //custom time
        }

        // The moving brain is the quest giver this time, so it stops 2 units beside the player on
        // its own side.
        endPos.position = GetOffsetPosition(startNPCBrain.transform, playerTransform, 2);

        LanravexController.Move1Merlie(startNPCBrain, endPos);

        //Wait until the end of movement
        while (Vector2.Distance(startNPCBrain.transform.position, endPos.position) > 2.5f)
            yield return null;


        TinySelector.instance.unqueueSelection(this);
    }

    /// <summary>
    /// Teleport QuestGiver near the player
    /// </summary>
    /// <param name="player"></param>
    private void TeleportQuestGiverToNearestSpot(Transform player)
    {
        Transform nearestSpot = null;
        // Starts at float.MaxValue so the first spot always wins. Strict less-than keeps the
        // earlier spot on ties, and an empty endSpots leaves nearestSpot null.
        var minDistance = float.MaxValue;
        foreach (Transform spot in endSpots)
        {
            var distance = Vector2.Distance(spot.position, player.position);
            if (distance < minDistance)
            {
                minDistance = distance;
                nearestSpot = spot;
            }
        }
        LanravexController.Teleport1Merlie(startNPCBrain, nearestSpot, TicoutOrder.Flip.Left);
    }
    
    /// <summary>
    /// Compute a transform for a brain and a position. Offset is the distance.
    /// </summary>
    /// <param name="from">The initial position of the moving brain</param>
    /// <param name="to">The targeted position of the moving brain</param>
    /// <param name="offset">Offset is the distance between the the initial position of the moving brain and the targeted position</param>
    /// <returns></returns>
    Vector2 GetOffsetPosition(Transform from, Transform to, float offset)
    {
        // The target stays on the side the mover comes from. With from.x = 10 and to.x = 4, the
        // sign is +1 and the result is (6, to.y). With from.x = 1, it is (2, to.y). Unity's
        // Mathf.Sign returns 1 for 0, so equal x lands on the right.
        var sign = Mathf.Sign(from.position.x - to.position.x);
        return new Vector2(to.position.x + sign * offset, to.position.y);
    }
    #endregion

    #region UI / Objectives

    /// <summary>
    /// Shows objective 0 for displayDuration seconds, then hides it; careEventUI must already be
    /// set by SetupEvent.
    /// </summary>
    public IEnumerator DisplayObjectives()
    {
        ShowObjectiveUI(true);

        yield return new WaitForSeconds(displayDuration);

        ShowObjectiveUI(false);
    }

    private void ShowObjectiveUI(bool show)
    {
        careEventUI.ShowObjectiveUI(show, 0);
    }


    #endregion

    #region Game Logic

    protected override void OnGameLaunch()
    {
        base.OnGameLaunch();
    }

    /// <summary>
    /// Order is fixed: start dialog, then the base launch routine, then the objective display.
    /// </summary>
    protected override IEnumerator OnGameLaunch_routine()
    {
        yield return StartEventDialog();

        yield return base.OnGameLaunch_routine();

        yield return DisplayObjectives();
    }
    
    /// <summary>
    /// Unsubscribes itself, so each wake-up activity is counted at most once per subscription. The
    /// remaining count is shown immediately with no delay.
    /// </summary>
    private void OnWakeUpTiny(VillageCareObject tiny)
    {
        Debug.Log("[BanquetEvent] on wake up tiny : " + tiny.gameObject.name, tiny.gameObject);
        (tiny as CareActivity_WakeUp).OnComplete -= OnWakeUpTiny;
        wakeUpTinies++;
        UpdateUI(0);
        LaunchMediumRewardSFX();
    }

    private void UpdateUI(float delay)
    {
        // Remaining is target minus woken: a target of 5 with 2 woken shows 3.
        int objectiveRemaining = (wakeUpTiniesObjective - wakeUpTinies);
        careEventUI.UpdateObjectiveUI(0, objectiveRemaining, delay, 3.65f);
    }

    protected override bool GameWon()
    {
        // A target of zero or less never counts as won, so an event whose goals sum to nothing
        // cannot finish at once.
        if (wakeUpTiniesObjective <= 0)
        {
            return false;
        }

        return wakeUpTinies >= wakeUpTiniesObjective;
    }

    protected override void OnGameStop()
    {
        base.OnGameStop();
    }
    #endregion

    #region DialoguesLogic
    #region Intro

    public IEnumerator StartEventDialog()
    {
        BrainBase player = LanravexController.BrainGetter.Get();

        bool dialogFinished = false;
        // The callback only sets the flag; the WaitUntil below polls it each frame until the
        // dialog reports completion.
        TiniesDialogMgr.Instance.callDialogByUid(start_uid, delegate
        {
            dialogFinished = true;
        });

        yield return new WaitUntil(() => dialogFinished);
    }

    #endregion

    #region Outro

    public IEnumerator StopEventDialog()
    {
        var dialogFinished = false;

        // Both talker brains are refreshed here so that DematerializeNPC acts on the current NPCs.
        startNPCBrain = startDialog.Talker;
        hintNPCBrain = hintDialog.Talker;

        TiniesDialogMgr.Instance.callDialogByUid(end_uid, delegate
        {
            dialogFinished = true;
        });

        yield return new WaitUntil(() => dialogFinished);
    }

    /// <summary>
    /// Hide specificActivity + Dematerialize + Deactivate NPC
    /// </summary>
    public void ReleaseEvent()
    {
        // Activities and decorations are hidden first, then the dialog objects are deactivated and
        // their NPCs dematerialized.
        HideAll();
        DematerializeNPC();
    }

    /// <summary>
    /// Hide specific Activities
    /// </summary>
    private void HideAll()
    {
        foreach (var oister in wakeUpTinyOisters)
        {
            // Each wake-up activity removes its NPC and is made unavailable, undoing PrepareEvent.
            oister.DematNPC();
            oister.MakeUnavailable();
        }

        decoOisifsParent.SetActive(false);
        foreach (var decoOisif in decoOisifs)
            decoOisif.MakeUnavailable();
    }

    /// <summary>
    /// Dematerialize NPC + Deactivate NPC
    /// </summary>
    private void DematerializeNPC()
    {
        startDialog.gameObject.SetActive(false);
        hintDialog.gameObject.SetActive(false);
        // The null-conditional call skips a brain that was never fetched, for example when
        // StopEventDialog has not run.
        startNPCBrain?.dematerialize();
        hintNPCBrain?.dematerialize();
    }
    #endregion
    #endregion

    protected override string getStamp()
    {
        return "[OisterMinigame BanquetAftermath] ";
    }
}
