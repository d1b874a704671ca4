using System.Collections;
using Cinemachine;
using UnityEngine;

/// <summary>
/// Minigame for the care tutorial; finding the single stuck tiny fills the objective.
/// </summary>
public class OisterMinigame_CareTutorisation : OisterMinigameVillageEvent
{
    #region Fields & Properties
    [Header("Specific Activity")]
    [SerializeField, ReadOnly] private CareActivity_StuckTiny stuckTiny;

    [Header("Position")]
    [SerializeField] private Transform playerStartPos;
    [SerializeField] private Transform endPos;

    [Space]
    [SerializeField] private OisterNpcDialogs startDialog;
    [SerializeField, ReadOnly] private BrainBase startNPCBrain;

    [Space]
    [SerializeField] private OisterNpcDialogs hintDialog;
    [SerializeField, ReadOnly] private BrainBase hintNPCBrain;

    [Header("Dialogs")]
    [SerializeField] string start_uid = "care_tutorial";
    [SerializeField] string end_uid = "care_tutorial_end";

    [Header("Objectives")]
    [Tooltip("Liste des objectifs à accomplir lors de cet Event (utilisé pour l'UI)")]
    [SerializeField] private CareObjective[] objectives;

    [SerializeField, ReadOnly] private int foundTinies;
    [SerializeField, ReadOnly] private int foundTinies_TotalObjectivs;

    private CareEventUI careEventUI;

    [Tooltip("Durée d'affichage du feedback des objectifs")]
    [SerializeField] float displayDuration = 1.5f;

    [SerializeField] int nbrOfActivitiesToEndEvent = 3;
    #endregion

    #region Setup
    protected override void validateSource(bool force)
    {
        //Setup Objectives
        objectives[0].goal = nbrOfActivitiesToEndEvent;

        foundTinies = 0;
        foundTinies_TotalObjectivs = 0;

        //setup others element of the event
        base.validateSource(force);
    }

    public override void ReinitializeAnimation()
    {
    }

    public void SetupEvent(CareActivity_StuckTiny _stuckTiny)
    {
        stuckTiny = _stuckTiny;

        //Setup UI most important because localisation issues
        if (careEventUI == null)
            careEventUI = FindAnyObjectByType<CareEventUI>();
        careEventUI.SetupObjectiveUI(objectives);

        //SetupObjectives
        foundTinies_TotalObjectivs = 0;
        foreach (CareObjective objective in objectives)
            foundTinies_TotalObjectivs += objective.goal;

        PrepareEventIntro();
    }

    /// <summary>
    /// Setup the environnements of the event
    /// </summary>
    private void PrepareEventIntro()
    {

        SetupSpecificActivities();
        PrepareEventStartDialog();
    }

    /// <summary>
    /// Setup the specific activity of this event, the stuck tiny
    /// </summary>
    private void SetupSpecificActivities()
    {
        // With no stuck tiny nothing subscribes, so the counter never moves.
        if (stuckTiny != null)
        {
            foundTinies = 0;

            stuckTiny.MakeAvailable();
            stuckTiny.OnComplete += OnFoundAllTinies;

            // Interaction stays off until the intro dialog and objective display are done;
            // OnGameLaunch_routine turns it back on.
            SetStuckTinyTrigger(false);
        }
    }

    /// <summary>
    /// Move the player to start position + Start the StartDialog
    /// </summary>
    private void PrepareEventStartDialog()
    {
        //activate Dialogs
        startDialog.gameObject.SetActive(true);
        hintDialog.gameObject.SetActive(true);

        StartCoroutine(TeleportPlayerToStart());
    }

    private IEnumerator TeleportPlayerToStart()
    {
        yield return new WaitUntil(() => LanravexController.BrainGetter.Get().IsReadyDelayed);
        LanravexController.TeleportPlayerMerlie(playerStartPos, TicoutOrder.Flip.Left);
    }
    #endregion
    
    /// <summary>
    /// Set the trigger value of the stuck tiny
    /// </summary>
    /// <param name="value"></param>
    public void SetStuckTinyTrigger(bool value)
    {
        stuckTiny.SetTrigger(value);
    }

    /// <summary>
    /// Move qustGiver toward player
    /// </summary>
    /// <returns></returns>
    public IEnumerator MoveQuestGiverTowardsPlayer()
    {
        if (startDialog == null)
        {
            Debug.LogError($"no start dialog for care tuto ?");
            yield break;
        }
        
        // Waits for the dialog to expose its talker, which may happen after activation.
        yield return new WaitUntil(() => startDialog.Talker != null);

        if (startNPCBrain == null)
            startNPCBrain = startDialog.Talker;

        yield return new WaitUntil(() => startNPCBrain.IsReadyDelayed);

        var playerTransform = LanravexController.BrainGetter.Get().transform;
        endPos.position = GetOffsetPosition(startNPCBrain.transform, playerTransform, 2);

        LanravexController.Move1Merlie(startNPCBrain, endPos);

        //Wait until the end of movement
        while (Vector2.Distance(startNPCBrain.transform.position, endPos.position) > 2.5f)
            yield return null;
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
        var sign = Mathf.Sign(from.position.x - to.position.x);
        return new Vector2(to.position.x + sign * offset, to.position.y);
    }

    #region UI Care Event
    private IEnumerator DisplayObjectives()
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

    protected override IEnumerator OnGameLaunch_routine()
    {
        yield return MoveQuestGiverTowardsPlayer();
        yield return StartEventDialog();

        yield return base.OnGameLaunch_routine();

        yield return DisplayObjectives();

        // Enabled last so the tiny cannot be used during the intro sequence.
        SetStuckTinyTrigger(true);
    }
    
    private void OnFoundAllTinies(VillageCareObject _stuckTiny)
    {
        stuckTiny.OnComplete -= OnFoundAllTinies;
        // Set rather than incremented: one completion fills the whole objective however it is
        // raised.
        foundTinies = foundTinies_TotalObjectivs;
        UpdateUI(0);
    }

    private void UpdateUI(float delay)
    {
        int objectiveRemaining = (foundTinies_TotalObjectivs - foundTinies);
        careEventUI.UpdateObjectiveUI(0, objectiveRemaining, delay, 3.65f);
    }

    protected override bool GameWon()
    {
        if (foundTinies_TotalObjectivs <= 0)
        {
            return false;
        }

        return foundTinies >= foundTinies_TotalObjectivs;
    }
    #endregion

    #region DialoguesLogic
    #region Intro

    private IEnumerator StartEventDialog()
    {
        var dialogFinished = false;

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

        startNPCBrain = startDialog.Talker;
        hintNPCBrain = hintDialog.Talker;



        TiniesDialogMgr.Instance.callDialogByUid(end_uid, delegate
        {
            dialogFinished = true;
        });

        yield return new WaitUntil(() => dialogFinished);
    }

    /// <summary>
    /// Release the event, dematerialize the npcs
    /// </summary>
    public void ReleaseEvent()
    {
        DematerializeNPC();
        stuckTiny.MakeUnavailable();
    }

    /// <summary>
    /// Dematerialize the npc off screen
    /// </summary>
    private void DematerializeNPC()
    {
        startDialog.gameObject.SetActive(false);
        hintDialog.gameObject.SetActive(false);
        // Unlike the banquet version there is no null check; this runs only after StopEventDialog
        // has set both brains.
        startNPCBrain.dematerialize();
        hintNPCBrain.dematerialize();
    }

    #endregion

    #endregion

    protected override string getStamp()
    {
        return "[OisterMinigame CareTutorisation] ";
    }
}
