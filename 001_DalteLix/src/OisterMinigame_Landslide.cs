/*
 * Drives the landslide minigame, where each cleaned debris activity counts once toward one
 * objective. SetupEvent builds the objective UI, sums the goals, shows the dialog objects and
 * teleports the player to the start. It also makes every debris and deco Oisif available and
 * spawns three Merlie helpers that express a phyla bubble. Each debris reports through
 * onChoresDone, raising foundTinies until GameWon holds. CareActivity_Landslide's stop routine
 * then calls DisplayHelpersAtEnd, MovePlayerTowardsQuestGiver, StopEventDialog and ReleaseEvent in
 * that order.
 */
using System.Collections;
using System.Linq;
using DalteLix.Phyla;
using UnityEngine;

public class OisterMinigame_Landslide : OisterMinigameVillageEvent
{
    [Header("Specific Activity")]
    [SerializeField] CareActivity_CleanableAftermath[] debris = null;
    [SerializeField] GameObject decoOisifsParent = null;
    [SerializeField] CareEvent_OisifSimple[] decoOisifs = null;
    [SerializeField] GameObject helperOisifsParent = null;
    [SerializeField] VillageEvent_OisifSimple[] helperOisifs = null;
    [SerializeField] PhylaBubble phylaBubble = null;
    [Header("Position")]
    [SerializeField] private Transform playerStartPos = null;
    [SerializeField] private Transform endPos = null;
    [SerializeField] private Transform[] endSpots = null;

    [Header("Dialogs")]
    [SerializeField] private string start_uid = "care_event_landslide_start";
    [SerializeField] private string end_uid = "care_event_landslide_end";

    [Space]
    [SerializeField] private OisterNpcDialogs startDialog = null;
    [SerializeField, ReadOnly] private BrainBase startNPCBrain = null;
    [Space]
    [SerializeField] private OisterNpcDialogs hintDialog = null;
    [SerializeField, ReadOnly] private BrainBase hintNPCBrain = null;

    [Header("Objectives")]
    [SerializeField] private CareObjective[] objectives = null;
    [SerializeField] private float displayDuration = 1.5f;
    /// <summary>
    /// Number of debris cleaned so far. OnClean raises it by one per debris.
    /// </summary>
    [SerializeField, ReadOnly] private int foundTinies = 0;
    [SerializeField, ReadOnly] private int foundTiniesObjective = 0;

    CareEventUI careEventUI = null;


    protected override void validateSource(bool force)
    {
        // For example, five debris give the first objective a goal of 5. The objectives array must
        // have at least one entry.
        objectives[0].goal = debris.Length;
        
        foundTinies = 0;
        foundTiniesObjective = 0;

        base.validateSource(force);
    }

    public override void ReinitializeAnimation()
    {
    }

    public void SetupEvent()
    {
        careEventUI = careEventUI == null ? FindAnyObjectByType<CareEventUI>() : careEventUI;
        careEventUI.SetupObjectiveUI(objectives);

        // Resets and then sums every goal. With the single debris objective of 5, the total is 5.
        foundTiniesObjective = 0;
        foreach (CareObjective objective in objectives)
        {
            foundTiniesObjective += objective.goal;
        }

        PrepareEventStartDialog();

        PrepareEvent();
    }

    void PrepareEventStartDialog()
    {
        startDialog.gameObject.SetActive(true);
        hintDialog.gameObject.SetActive(true);

        // Waits for the player brain's IsReadyDelayed before teleporting it to playerStartPos.
        StartCoroutine(TeleportPlayerToStart());
    }
    IEnumerator TeleportPlayerToStart()
    {
        yield return new WaitUntil(() => LanravexController.BrainGetter.Get().IsReadyDelayed);

        LanravexController.TeleportPlayerMerlie(playerStartPos, TicoutOrder.Flip.Left);
    }
    void PrepareEvent()
    {
        foundTinies = 0;

        foreach (var brick in debris)
        {
            brick.MakeAvailable();
            // Removing the handler before adding it keeps a repeated setup from attaching OnClean
            // twice to the same debris.
            brick.onChoresDone -= OnClean;
            brick.onChoresDone += OnClean;
        }

        decoOisifsParent.SetActive(true);
        foreach (var item in decoOisifs)
        {
            item.MakeAvailable();
        }

        SpawnMerlieHelpers();
    }

    void SpawnMerlieHelpers()
    {
        // The templates differ only in the Merlie chosen and all use the "beakering" state. Each
        // creation callback makes that Merlie express phylaBubble.
        MerlieCreatorTemplate merlieATemplate = new MerlieCreatorTemplate(MerlieToCreate.A, true, TicoutOrder.Flip.Left, "beakering");
        MerlieCreatorTemplate merlieBTemplate = new MerlieCreatorTemplate(MerlieToCreate.B, true, TicoutOrder.Flip.Left, "beakering");
        MerlieCreatorTemplate merlieCTemplate = new MerlieCreatorTemplate(MerlieToCreate.C, true, TicoutOrder.Flip.Left, "beakering");

        LanravexController.Create1Merlie(merlieATemplate, () => { LanravexController.ExpressPhyla(MerlieToCreate.A, phylaBubble); });
        LanravexController.Create1Merlie(merlieBTemplate, () => { LanravexController.ExpressPhyla(MerlieToCreate.B, phylaBubble); });
        LanravexController.Create1Merlie(merlieCTemplate, () => { LanravexController.ExpressPhyla(MerlieToCreate.C, phylaBubble); });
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

        // Teleports the start NPC to the end spot nearest in 2D to player. An empty endSpots
        // leaves nearest null.
        LanravexController.Teleport1Merlie(startNPCBrain, nearest, TicoutOrder.Flip.Left);
    }

    /// <summary>
    /// Same ending walk as the fishing contest, but the player is teleported facing left. The
    /// routine ends once the player is within 2.5 units of the point beside the quest giver.
    /// </summary>
    public IEnumerator MovePlayerTowardsQuestGiver(bool flipQuestGiver)
    {
        if (startNPCBrain == null)
        {
            startNPCBrain = startDialog.Talker;
        }

        startDialog.SetFindable(false);
        startNPCBrain.Appearance.FlipVisual(flipQuestGiver);

        var playerTransform = LanravexController.BrainGetter.Get().transform;

        LanravexController.TeleportPlayerMerlie(endPos, TicoutOrder.Flip.Left);

        yield return new WaitForSeconds(0.75f);

        // The endPos Transform itself is moved and keeps this position.
        endPos.position = GetOffsetPosition(playerTransform, startNPCBrain.transform, 2);
        LanravexController.MovePlayerMerlie(endPos);

        while (Vector2.Distance(playerTransform.position, endPos.position) > 2.5f)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Point offset units from `to` on from's side, at to's height. For example, from.x 10, to.x 4
    /// and offset 2 give x 6. Equal x values choose the right side, because Mathf.Sign(0) is 1.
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
        // The dialog first, then the base launch, then the objectives display for displayDuration.
        yield return StartEventDialog();

        yield return base.OnGameLaunch_routine();

        yield return DisplayObjectives();
    }
    /// <summary>
    /// Unsubscribes from the reporting chore, so each debris counts once. It then raises the count,
    /// refreshes the UI and plays the reward sound.
    /// </summary>
    void OnClean(CareActivityChores chore)
    {
        Debug.Log("[BanquetEvent] on clean : " + chore.gameObject.name, chore.gameObject);

        chore.onChoresDone -= OnClean;
        foundTinies++;
        UpdateUI(0);
        LaunchMediumRewardSFX();
    }
    void UpdateUI(float delay)
    {
        var objectiveIndex = 0;
        // For example, 5 total minus 2 cleaned sends 2 remaining for objective 0.
        var remaining = foundTiniesObjective - foundTinies;
        var translationDuration = 3.65f;
        careEventUI.UpdateObjectiveUI(objectiveIndex, remaining, delay, translationDuration);
    }
    protected override bool GameWon()
    {
        // A zero total never wins, even with foundTinies at 0.
        if (foundTiniesObjective <= 0)
            return false;

        return foundTinies >= foundTiniesObjective;
    }

    /// <summary>
    /// Activates the helper parent and makes every helper Oisif available. With an empty helper
    /// list the parent is not touched.
    /// </summary>
    public void DisplayHelpersAtEnd()
    {
        foreach (var item in helperOisifs)
        {
            helperOisifsParent.SetActive(true);
            item.MakeAvailable();
        }
    }

    public IEnumerator StartEventDialog()
    {
        bool dialogFinished = false;

        TiniesDialogMgr.Instance.callDialogByUid(start_uid, () =>
        {
            dialogFinished = true;
        });

        yield return new WaitUntil(() => dialogFinished);
    }
    public IEnumerator StopEventDialog()
    {
        // Caches both talkers so DematerializeNPC can dematerialize them.
        bool dialogFinished = false;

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
    }
    /// <summary>
    /// Undoes PrepareEventStartDialog, PrepareEvent and DisplayHelpersAtEnd. It hides the dialog
    /// objects, dematerializes the cached brains and makes the deco and helper Oisifs unavailable
    /// before deactivating their parents.
    /// </summary>
    void DematerializeNPC()
    {
        startDialog.gameObject.SetActive(false);
        hintDialog.gameObject.SetActive(false);
        startNPCBrain?.dematerialize();
        hintNPCBrain?.dematerialize();

        foreach (var item in decoOisifs)
        {
            item.MakeUnavailable();
        }
        decoOisifsParent.SetActive(false);

        foreach (var item in helperOisifs)
        {
            item.MakeUnavailable();
        }
        helperOisifsParent.SetActive(false);
    }

    public void MoveMerlieHelper(MerlieToCreate merlieToCreate)
    {
        StartCoroutine(MoveMerlieHelperRoutine(merlieToCreate));
    }

    /// <summary>
    /// The TinySelector queue and unqueue calls each run only while foundTinies is still below the
    /// objective.
    /// </summary>
    private IEnumerator MoveMerlieHelperRoutine(MerlieToCreate merlieToCreate)
    {
        if(foundTinies < foundTiniesObjective) TinySelector.instance.queueSelection(this);

        // Ends the bubble and the beakering pose and plays "called". After 1 s the Merlie walks to
        // playerStartPos, and it despawns 4 s later.
        LanravexController.StopExpressPhyla(merlieToCreate);
        LanravexController.Animate1Merlie(merlieToCreate, "beakering", false);
        LanravexController.Animate1Merlie(merlieToCreate, "called");

        yield return new WaitForSeconds(1f);

        LanravexController.Move1Merlie(merlieToCreate, playerStartPos);

        yield return new WaitForSeconds(4f);

        LanravexController.Despawn1Merlie(merlieToCreate);
        if (foundTinies < foundTiniesObjective) TinySelector.instance.unqueueSelection(this); ;
    }

    protected override string getStamp()
    {
        return "[OisterMinigame Landslide] ";
    }
}
