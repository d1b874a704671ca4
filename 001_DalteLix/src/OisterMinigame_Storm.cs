/*
 * Runs the storm event minigame, in which the player finds hidden oisifs. SetupEvent shows the UI
 * objectives and sums their goals into the target count. It then shows the dialog NPCs, teleports
 * the player to the start and makes the storm oisifs available. Each found oisif raises
 * foundTinies once through OnActivation. The win check compares that count with the target.
 * Finding an oisif also sends its linked scared merlie running. The owning care activity later
 * calls MovePlayerTowardsQuestGiver, StopEventDialog and ReleaseEvent in that order. That order
 * matters because StopEventDialog records the NPC brains that ReleaseEvent dematerializes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OisterMinigame_Storm : OisterMinigameVillageEvent
{
    [Header("Dialogs")]
    [SerializeField] private string start_uid = "care_event_storm_start";
    [SerializeField] private string end_uid = "care_event_storm_end";

    [Header("Specific Activity")]
    [SerializeField] private GameObject decoNPCParent = null;
    [SerializeField] private VillageEvent_OisifSimple[] decoOisifs;
    [SerializeField] private GameObject oisifStormParent = null;
    [SerializeField] private VillageEvent_OisifStorm[] oisifsStorm;

    [Header("Position")]
    [SerializeField] private Transform playerStartPos = null;
    [SerializeField] private Transform panickedOisifPoint = null;
    [SerializeField] private Transform endPos = null;
    [SerializeField] private Transform[] endSpots = null;

    [Space]
    [SerializeField] private OisterNpcDialogs startDialog = null;
    [SerializeField, ReadOnly] private BrainBase startNPCBrain = null;

    [Space]
    [SerializeField] private OisterNpcDialogs hintDialog = null;
    [SerializeField, ReadOnly] private BrainBase hintNPCBrain = null;

    [Header("Objectives")]
    [SerializeField] CareObjective[] objectives = null;
    [SerializeField, ReadOnly] private int foundTinies = 0;
    [SerializeField, ReadOnly] int foundTiniesObjective = 0;

    CareEventUI careEventUI;
    [SerializeField] private float displayDuration = 1.5f;
    [SerializeField] private int nbrOfActivitiesToEndEvent = 3;

    protected override void validateSource(bool force)
    {
        // Only the first objective takes its goal from nbrOfActivitiesToEndEvent; objectives must
        // hold at least one entry or this throws.
        objectives[0].goal = nbrOfActivitiesToEndEvent;
        foundTinies = 0;
        foundTiniesObjective = 0;

        base.validateSource(force);
    }

    public override void ReinitializeAnimation()
    {
        // do nothing
    }

    #region TUTORIAL FUNCTIONS

    public void SetupEvent()
    {
        // The UI is looked up once and cached for later calls.
        if (careEventUI == null)
            careEventUI = FindAnyObjectByType<CareEventUI>();

        careEventUI.SetupObjectiveUI(objectives);

        // With objective goals of 3 and 2, the target becomes 5; an empty objectives array leaves
        // it at 0, which GameWon treats as not won.
        foundTiniesObjective = 0;
        foreach (var objective in objectives)
        {
            foundTiniesObjective += objective.goal;
        }

        PrepareEventStartDialog();
        PrepareEvent();
    }

    private void PrepareEventStartDialog()
    {
        startDialog.gameObject.SetActive(true);
        hintDialog.gameObject.SetActive(true);

        StartCoroutine(TeleportPlayerToStart());
    }

    private System.Collections.IEnumerator TeleportPlayerToStart()
    {
        // Teleporting waits until the player brain reports IsReadyDelayed.
        yield return new WaitUntil(() => LanravexController.BrainGetter.Get().IsReadyDelayed);
        LanravexController.TeleportPlayerMerlie(playerStartPos, TicoutOrder.Flip.Left);
    }

    private void PrepareEvent()
    {
        foundTinies = 0;

        ShowOthersNPC();

        // create hidden oisifs
        oisifStormParent.SetActive(true);
        foreach (var oisif in oisifsStorm)
        {
            oisif.MakeAvailable();
            oisif.TinyVisual.SetActive(false);
            // Removing before adding keeps one subscription per oisif even if PrepareEvent runs
            // again.
            oisif.OnActivation -= OnFoundHiddenTiny;
            oisif.OnActivation += OnFoundHiddenTiny;
        }

        // The null-conditional call skips this when the scene has no foreground layer.
        FindAnyObjectByType<VillageDecorsLayersForeground>()?.IncreaseLeavesSpeed();

        // summon 3 scared lanravex
        SpawnScaredLanravex();
    }

    private void ShowOthersNPC()
    {
        decoNPCParent.SetActive(true);
        foreach (var oisif in decoOisifs)
        {
            oisif.MakeAvailable();
        }
    }

    /// <summary>
    /// Spawns merlies A and B in the "hidingSide" pose and C in "hidingDown", all facing left with
    /// empty completion callbacks.
    /// </summary>
    private void SpawnScaredLanravex()
    {
        LanravexController.Create1Merlie(
            new MerlieCreatorTemplate(
                MerlieToCreate.A,
                true,
                TicoutOrder.Flip.Left,
                "hidingSide"
            ),
            () => { }
        );

        LanravexController.Create1Merlie(
            new MerlieCreatorTemplate(
                MerlieToCreate.B,
                true,
                TicoutOrder.Flip.Left,
                "hidingSide"
            ),
            () => { }
        );

        LanravexController.Create1Merlie(
            new MerlieCreatorTemplate(
                MerlieToCreate.C,
                true,
                TicoutOrder.Flip.Left,
                "hidingDown"
            ),
            () => { }
        );
    }

    private void TeleportQuestGiverToNearestSpot(Transform player)
    {
        // Linear search for the end spot closest to the player in 2D; the strict comparison keeps
        // the first spot on ties, and an empty array leaves closestSpot null.
        Transform closestSpot = null;
        float closestDistance = float.MaxValue;
        foreach (var endSpot in endSpots)
        {
            float distance = Vector2.Distance(endSpot.position, player.position);
            if (distance < closestDistance)
            {
                closestDistance = distance;
                closestSpot = endSpot;
            }
        }

        LanravexController.Teleport1Merlie(startNPCBrain, closestSpot, TicoutOrder.Flip.Left);
    }

    public IEnumerator MovePlayerTowardsQuestGiver()
    {
        // The quest giver brain is taken from the start dialog's talker if it has not been
        // recorded yet.
        if (startNPCBrain == null)
            startNPCBrain = startDialog.Talker;

        startDialog.SetFindable(false);

        // The transform is captured before teleporting, so later distance checks follow the live
        // player position.
        Transform playerTransform = LanravexController.BrainGetter.Get().transform;

        LanravexController.TeleportPlayerMerlie(endPos, TicoutOrder.Flip.Left);

        // wait a bit
        yield return new WaitForSeconds(0.75f);

        // This moves the shared endPos transform to 2 units beside the NPC on the player's side at
        // the NPC's height, so the position persists afterward. With the player at x 10 and the
        // NPC at x 4, it lands at x 6.
        endPos.position = GetOffsetPosition(playerTransform, startNPCBrain.transform, 2f);
        LanravexController.MovePlayerMerlie(endPos);

        // The coroutine finishes only once the player comes within 2.5 units of endPos.
        while ((Vector2.Distance(playerTransform.position, endPos.position) > 2.5f))
        {
            yield return null;
        }
    }

    private Vector2 GetOffsetPosition(Transform from, Transform to, float offset)
    {
        // Mathf.Sign returns 1 for zero, so equal x places the target on the NPC's right.
        float direction = Mathf.Sign(from.position.x - to.position.x);
        return new Vector2(to.position.x + direction * offset, to.position.y);
    }

    public IEnumerator DisplayObjectives()
    {
        ShowObjectiveUI(true);
        yield return new WaitForSeconds(displayDuration);
        ShowObjectiveUI(false);
    }

    private void ShowObjectiveUI(bool show)
    {
        careEventUI.ShowObjectiveUI(show, 0f);
    }

    #endregion

    protected override void OnGameLaunch()
    {
        base.OnGameLaunch();
    }

    protected override IEnumerator OnGameLaunch_routine()
    {
        // The start dialog plays fully before the base launch, and the objectives are shown only
        // afterward.
        yield return StartEventDialog();

        yield return base.OnGameLaunch_routine();

        yield return DisplayObjectives();
    }

    void OnFoundHiddenTiny(VillageCareActivable tiny)
    {
        Debug.Log("[BanquetEvent] on clean : " + tiny.gameObject.name, tiny.gameObject);
        // Unsubscribing here counts each oisif once, even if it activates again.
        tiny.OnActivation -= OnFoundHiddenTiny;

        foundTinies++;
        UpdateUI(0f);
        LaunchMediumRewardSFX();
    }

    private void UpdateUI(float delay)
    {
        // With a target of 3 and 1 found, the UI is told 2 remain in objective slot 0.
        int foundTiniesLeft = foundTiniesObjective - foundTinies;
        careEventUI.UpdateObjectiveUI(0, foundTiniesLeft, delay, 3.65f);
    }

    protected override bool GameWon()
    {
        // A target of 0, as left by validateSource before SetupEvent, never counts as a win.
        if (foundTiniesObjective <= 0)
            return false;
        return foundTinies >= foundTiniesObjective;
    }

    public IEnumerator StartEventDialog()
    {
        bool dialogFinished = false;
        // The callback sets a local flag, and the wait below holds the coroutine until the dialog
        // system calls it.
        TiniesDialogMgr.Instance.callDialogByUid(start_uid, () => dialogFinished = true);

        yield return new WaitUntil(() => dialogFinished);
    }

    public IEnumerator StopEventDialog()
    {
        bool dialogFinished = false;
        // The talkers are recorded before the end dialog so DematerializeNPC can remove them; the
        // null-conditional calls there cover brains that were never set.
        startNPCBrain = startDialog.Talker;
        hintNPCBrain = hintDialog.Talker;
        TiniesDialogMgr.Instance.callDialogByUid(end_uid, () => dialogFinished = true);

        yield return new WaitUntil(() => dialogFinished);
    }

    public void ReleaseEvent()
    {
        DematerializeNPC();
    }

    private void DematerializeNPC()
    {
        startDialog.gameObject.SetActive(false);
        hintDialog.gameObject.SetActive(false);
        startNPCBrain?.dematerialize();
        hintNPCBrain?.dematerialize();

        foreach (var oisif in oisifsStorm)
        {
            oisif.MakeUnavailable();
        }
        oisifStormParent.SetActive(false);

        foreach (var oisif in decoOisifs)
        {
            oisif.MakeUnavailable();
        }
        decoNPCParent.SetActive(false);

        FindAnyObjectByType<VillageDecorsLayersForeground>()?.ResetLeavesSpeed();
    }

    #region SCARED MERLIE

    public void MoveScaredMerlie(MerlieToCreate merlieToCreate)
    {
        StartCoroutine(MoveScaredMerlieRoutine(merlieToCreate));
    }

    IEnumerator MoveScaredMerlieRoutine(MerlieToCreate merlieToCreate)
    {
        // The selection is queued only while hidden oisifs remain. The count is checked again
        // after the 5 seconds of waits, so the unqueue depends on the count at that moment.
        if (foundTinies < foundTiniesObjective)
            TinySelector.instance.queueSelection(this, true);

        // Both hiding poses are cleared before "called" plays, so the merlie leaves either hiding
        // pose.
        LanravexController.StopExpressPhyla(merlieToCreate);
        LanravexController.Animate1Merlie(merlieToCreate, "hidingSide", false);
        LanravexController.Animate1Merlie(merlieToCreate, "hidingDown", false);
        LanravexController.Animate1Merlie(merlieToCreate, "called");

        yield return new WaitForSeconds(1f);

        LanravexController.Move1Merlie(merlieToCreate, panickedOisifPoint);

        yield return new WaitForSeconds(4f);

        LanravexController.Despawn1Merlie(merlieToCreate);

        if (foundTinies < foundTiniesObjective)
            TinySelector.instance.unqueueSelection(this);
    }

    #endregion

    protected override string getStamp()
    {
        return "[OisterMinigame Storm] ";
    }
}
