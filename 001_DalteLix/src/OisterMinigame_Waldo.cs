/*
 * Runs a search event in which one randomly chosen character must be found among several
 * candidates placed on distinct random spots, with a portrait showing which one. SetupEvent fills
 * the objective UI, sums the objective goals into the win target, places the candidates, picks the
 * target and tracks the selected brain. A RECRUIT event from that brain makes the target findable
 * when it is within 3 units, and interacting with it counts a find. ReleaseEvent hides everything
 * again. Two idler classes follow for event decoration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OisterMinigame_Waldo : OisterMinigameVillageEvent
{
    [Header("Dialogs")]
    [SerializeField] private string start_uid = "care_event_waldo_start";
    [SerializeField] private string end_uid = "care_event_waldo_end";
    
    [Header("Specific Activity")]
    [SerializeField] private GameObject othersNPCParent;
    [Tooltip("Liste des Oisifs qui ne servent qu'a habiller l'evenement")]
    [SerializeField] private CareEvent_OisifSimple[] othersNPC;
    [SerializeField] private GameObject confettiParent;
    private BrainBase seeker;

    [Header("CareWaldo & WaldoSpot")]
    [SerializeField][ReadOnly] private CareWaldo currentWaldo;
    [SerializeField][ReadOnly] private Animator currentWaldoAnimator;
    [SerializeField] private CareWaldo[] potentialWaldos;
    [SerializeField] private Transform[] potentialSpots;
    [SerializeField][ReadOnly] private List<Transform> availableSpots;

    [Header("WaldoPortrait")]
    [SerializeField] private GameObject targetPortrait;
    [SerializeField] private GameObject[] portraitElements;
    [SerializeField] private SpriteRenderer scarf;
    [SerializeField] private Color[] scarfColors;

    [Header("Position")]
    [SerializeField] private Transform playerStartPos;
    [SerializeField] private Transform endPos;
    [SerializeField] private Transform[] endSpots;
    [Space]
    [Tooltip("Le Merlie avec qui on a un dialogue au debut et a la fin de l'event")]
    [SerializeField] private OisterNpcDialogs startDialog;
    [SerializeField][ReadOnly] private BrainBase startNPCBrain;
    [Space]
    [Tooltip("Le Merlie qui nous donne des indices, lorsqu'on dialogue avec lui ")]
    [SerializeField] private OisterNpcDialogs hintDialog;
    [SerializeField] [ReadOnly] private BrainBase hintNPCBrain;

    [Header("Objectives")]
    [Tooltip("Duree d'affichage du feedback des objectifs")]
    [SerializeField] private float displayDuration = 1.5f;
    [Tooltip("Liste des objectifs a accomplir lors de cet Event")]
    [SerializeField] private CareObjective[] objectives;
    [SerializeField][ReadOnly] private int foundTinies;
    [SerializeField][ReadOnly] private int foundTinies_TotalObjectivs;

    [SerializeField]private int nbrOfActivitiesToEndEvent = 1;

    // Local ref'
    private CareEventUI careEventUI;

    protected override void validateSource(bool force)
    {
        // Indexing the first entry requires objectives to hold at least one element. With a single
        // objective, the win target summed in SetupEvent equals this value.
        objectives[0].goal = nbrOfActivitiesToEndEvent;

        foundTinies = 0;
        foundTinies_TotalObjectivs = 0;
        base.validateSource(force);
    }

    public override void ReinitializeAnimation()
    {
        // Pas d'animation ici
    }

    public void SetupEvent()
    {
        if (careEventUI == null)
        {
            // Looked up once and cached for later setups.
            careEventUI = FindAnyObjectByType<CareEventUI>();
        }

        careEventUI.SetupObjectiveUI(objectives);

        // The win target is the sum of all goals, so goals of 1 and 2 need 3 finds.
        foundTinies_TotalObjectivs = 0;
        foreach (var o in objectives)
        {
            foundTinies_TotalObjectivs += o.goal;
        }

        PrepareEventStartDialog();
        PrepareEvent();

        // The currently selected brain becomes the first seeker. Later brain selections replace it
        // through OnSelectionChanged.
        UpdateSeeker(new BrainSelector { selector = BrainSelector.SelectorType.Selected }.Get());
        TinySelector.instance.onSelectionChanged += OnSelectionChanged;
    }

    #region Event (Début/Setup/Fin)

    #region Event
    // Début
    private void PrepareEventStartDialog()
    {
        startDialog.gameObject.SetActive(true);
        hintDialog.gameObject.SetActive(true);
        StartCoroutine(TeleportPlayerToStart());
    }

    private IEnumerator TeleportPlayerToStart()
    {
        // The teleport waits until the player's brain reports IsReadyDelayed.
        yield return new WaitUntil(() => LanravexController.BrainGetter.Get().IsReadyDelayed);
        LanravexController.TeleportPlayerMerlie(playerStartPos, TicoutOrder.Flip.Left);
    }

    // Setup
    private void PrepareEvent()
    {
        foundTinies = 0;

        RandomizeWaldosPosition();
        ChooseOneWaldo();
        ShowOthersNPC();
    }

    private void RandomizeWaldosPosition()
    {
        // A fresh copy each setup lets spots removed by GetRandomSpot return next time, while no
        // two candidates share a spot within one setup.
        availableSpots = new List<Transform>(potentialSpots);

        foreach (var o in potentialWaldos)
        {
            o.ShowTiny(true);
            o.SetFindable(false);
            // If candidates outnumber spots, the extra ones land at local position zero.
            o.transform.localPosition = GetRandomSpot(o);
        }
    }

    private void ChooseOneWaldo()
    {
        CareWaldo o = GetRandomWaldo();

        o.SetFindable(false);
        // Removing before adding keeps OnFoundWaldo subscribed only once, even when the same
        // candidate is picked in a later setup. The target stays unfindable until a nearby RECRUIT
        // event.
        o.onInteraction -= OnFoundWaldo;
        o.onInteraction += OnFoundWaldo;
        currentWaldo = o;
        currentWaldoAnimator = o.GetComponentInChildren<Animator>();
        confettiParent.transform.position = o.transform.position;

        // SpotIndex refers to potentialSpots, so candidates placed on its first two spots get the
        // side-sitting pose.
        if (o.SpotIndex == 0 || o.SpotIndex == 1)
            currentWaldoAnimator.SetBool("sideSitting", true);
    }

    // Random un Waldo parmis les possibles
    private CareWaldo GetRandomWaldo()
    {
        // The integer Random.Range excludes its maximum. The same index also picks the portrait
        // element and scarf colour, so those arrays must line up with potentialWaldos.
        int index = Random.Range(0, potentialWaldos.Length);
        SetPortrait(index);

        return potentialWaldos[index];
    }

    private void SetPortrait(int index)
    {
        foreach (var element in portraitElements)
        {
            element.SetActive(false);
        }

        portraitElements[index].SetActive(true);
        scarf.color = scarfColors[index];

        targetPortrait.SetActive(true);
    }

    private void ShowOthersNPC()
    {
        othersNPCParent.SetActive(true);

        foreach (var npc in othersNPC)
        {
            npc.MakeAvailable();
        }
    }

    private void OnSelectionChanged(ISelectable newSelection)
    {
        // Only brain selections change the seeker; any other selection keeps the current one.
        if (newSelection is BrainBase o)
        {
            UpdateSeeker(o);
        }
    }

    private void UpdateSeeker(BrainBase newSeeker)
    {
        // Pour l'ancien seeker
        if (seeker != null)
        {
            // Unsubscribing first means events from a deselected brain no longer reach
            // OnSeekerEvent.
            seeker.GetConcreteCapacityOfType<KappaEventDispatcher>().eventDispatched -= OnSeekerEvent;
        }

        // Pour le nouveau seeker
        seeker = newSeeker;
        if (seeker != null)
        {
            seeker.GetConcreteCapacityOfType<KappaEventDispatcher>().eventDispatched += OnSeekerEvent;
        }
    }

    private void OnSeekerEvent(object sender, int eventHash)
    {
        // Only RECRUIT events matter. When the seeker is in range, the target plays its call
        // animation and a small reward sound, then becomes findable so its interaction can count.
        if (eventHash != GameplayEvents.RECRUIT) return;

        var trig = FindWaldoNearSeeker();
        if (trig != null)
        {
            currentWaldoAnimator.SetTrigger("override_call");
            LaunchMicroRewardSFX();
            trig.SetFindable(true);
        }
    }

    private OisterCareActivableTiny FindWaldoNearSeeker()
    {
        const float interactionDistance = 3f;
        // The distance test is inclusive, so a seeker exactly 3 units away still finds the target.
        return interactionDistance >= Vector2.Distance(seeker.position, currentWaldo.position) ? currentWaldo : null;
    }

    // Pour Exit de l'event
    private void TeleportQuestGiverToNearestSpot(Transform player)
    {
        Transform nearestSpot = null;
        var closestDistance = float.MaxValue;

        foreach (var o in endSpots)
        {
            // Strict less-than keeps the first spot on ties.
            float distance = Vector2.Distance(o.position, player.position);
            if (distance < closestDistance)
            {
                closestDistance = distance;
                nearestSpot = o;
            }
        }

        // The chosen spot itself is moved 25 units beside the quest giver, so its stored position
        // changes from call to call.
        nearestSpot.position = GetOffsetPosition(startNPCBrain.transform, nearestSpot, 25);

        LanravexController.Teleport1Merlie(startNPCBrain, nearestSpot, TicoutOrder.Flip.Left);
    }
    
    public IEnumerator MovePlayerTowardsQuestGiver(bool flipQuestGiver)
    {
        // startNPCBrain is normally captured by StopEventDialog; this fills it if that has not
        // run.
        if (startNPCBrain == null) startNPCBrain = startDialog.Talker; 
        startDialog.SetFindable(false);
        startNPCBrain.Appearance.FlipVisual(flipQuestGiver);

        var playerTransform = LanravexController.BrainGetter.Get().transform;

        // Téléporte proche du joueur exprès pour caller le NPC au plutot
        LanravexController.TeleportPlayerMerlie(endPos, TicoutOrder.Flip.Left);

        yield return new WaitForSeconds(0.75f);

        // After a 0.75 s wait, endPos is moved to 2 units from the quest giver on the player's
        // side, and the player walks there.
        endPos.position = GetOffsetPosition(playerTransform, startNPCBrain.transform, 2);

        LanravexController.MovePlayerMerlie(endPos);

        // The coroutine ends once the player is within 2.5 units of endPos, so a caller yielding
        // on it resumes on arrival.
        while (Vector2.Distance(playerTransform.position, endPos.position) > 2.5f)
        {
            yield return null; // Attendre la frame suivante
        }
    }

    // Retourne un offset pour eviter de finir sur un possible perso present
    private Vector2 GetOffsetPosition(Transform from, Transform to, float offset)
    {
        // Par defaut, tete a droite
        float flipOffset = Mathf.Sign((from.position.x - to.position.x));

        return new Vector2(to.position.x + flipOffset * offset, to.position.y);
    }

    // Affiche les feedbacks en fin d'event
    public IEnumerator DisplayObjectives()
    {
        ShowObjectiveUI(true);

        yield return new WaitForSeconds(displayDuration);

        ShowObjectiveUI(false);
    }

    private void ShowObjectiveUI(bool show)
    {
        careEventUI.ShowObjectiveUI(show, 0); // Jamais d'update pour cet event
    }
    #endregion

    #region Start/Stop (Start&Update/Stop)
    protected override void OnGameLaunch()
    {
        base.OnGameLaunch();
    }

    protected override IEnumerator OnGameLaunch_routine()
    {
        // The start dialog must finish before the base game routine runs, and objectives are shown
        // only after that routine ends.
        yield return StartEventDialog();

        yield return base.OnGameLaunch_routine();

        yield return DisplayObjectives();
    }

    // Waldo rencontrer par le joueur
    private void OnFoundWaldo(OisterCareActivableTiny waldo)
    {
        // Unsubscribing at once makes a single interaction count as one find.
        waldo.onInteraction -= OnFoundWaldo;

        foundTinies++;
        currentWaldoAnimator.SetBool("applauding", true);

        UpdateUI(0);
        LaunchMediumRewardSFX();
    }

    private void UpdateUI(float delay)
    {
        // Remaining finds are the target minus the finds so far, so 1 - 1 = 0 after the only find.
        var remainings = foundTinies_TotalObjectivs - foundTinies;
        careEventUI.UpdateObjectiveUI(0, remainings, delay, 3.65f);
    }

    protected override bool GameWon()
    {
        // A target of zero or less never wins, so an empty objective setup cannot end the game at
        // once.
        if (foundTinies_TotalObjectivs <= 0) return false;

        return foundTinies >= foundTinies_TotalObjectivs;
    }

    protected override void OnGameStop()
    {
        base.OnGameStop();

        // Passing null unsubscribes the current seeker's dispatcher and leaves no seeker.
        UpdateSeeker(null);

        TinySelector.instance.onSelectionChanged -= OnSelectionChanged;
    }

    private Vector3 GetRandomSpot(CareWaldo waldo)
    {
        // Once spots run out, Vector3.zero is returned and the candidate's SpotIndex is left
        // unchanged.
        if (availableSpots.Count <= 0)
        {
            return Vector3.zero;
        }
        
        int index = Random.Range(0, availableSpots.Count);
        var Out = availableSpots[index];
        availableSpots.RemoveAt(index);
        // The index is taken in potentialSpots, not availableSpots, so it stays meaningful while
        // availableSpots shrinks.
        waldo.SpotIndex = System.Array.IndexOf(potentialSpots, Out);

        return Out.localPosition;
    }
    #endregion

    #region Dialog (Intro/Hint/Outro)
    public IEnumerator StartEventDialog()
    {
        bool dialogFinished = false;
        // The completion callback sets a local flag that WaitUntil polls every frame.
        TiniesDialogMgr.Instance.callDialogByUid(start_uid, () => dialogFinished = true);
        yield return new WaitUntil(() => dialogFinished);
    }

    public IEnumerator StopEventDialog()
    {
        bool dialogFinished = false;
        
        // The talkers are captured here so the movement coroutines and DematerializeNPC can reach
        // them later.
        startNPCBrain = startDialog.Talker;
        hintNPCBrain = hintDialog.Talker;

        TiniesDialogMgr.Instance.callDialogByUid(end_uid, () => dialogFinished = true);
        yield return new WaitUntil(() => dialogFinished);
    }
    #endregion

    #region ReleaseEvent

    public void ReleaseEvent()
    {
        HideAll();
        DematerializeNPC();
    }

    private void HideAll()
    {
        foreach (var o in potentialWaldos)
        {
            o.ShowTiny(false);
            o.SetFindable(false);
        }

        targetPortrait.SetActive(false);
        othersNPCParent.SetActive(false);
    }

    private void DematerializeNPC()
    {
        startDialog.gameObject.SetActive(false);
        hintDialog.gameObject.SetActive(false);

        // The null-conditional calls cover brains that were never captured because StopEventDialog
        // did not run.
        startNPCBrain?.dematerialize();
        hintNPCBrain?.dematerialize();
    }
    #endregion

    #endregion

    protected override string getStamp()
    {
        return "[OisterMinigame Waldo] ";
    }
}

/// <summary>
/// A simple idler that ignores village serialization and initializes only while IsVillageActive
/// returns true.
/// </summary>
public class VillageEvent_OisifSimple : VillageProgress_OisifSimple
{
    protected override void onVillageSerialized(){}

    public override bool InitializeObject() {
        return IsVillageActive();
    }
}

/// <summary>
/// An idler used as event decoration. It never initializes on its own and appears only when
/// MakeAvailable is called, as ShowOthersNPC does.
/// </summary>
public class CareEvent_OisifSimple : VillageProgressOisif
{
    [Header("Common SimpleOisif")]
    [SerializeField] private GameObject oisifVisuals;
    [SerializeField] private Animator oisifAnimator;
    [SerializeField] private AnimatorControllerParameterType paramType;
    [SerializeField] private string paramName;
    [SerializeField] private ParticleSystem vfx;

    public Animator OisifAnimator { get { return oisifAnimator; } }

    public override bool InitializeObject()
    {
        return false;
    }

    [ContextMenu("Make Activity Available")]
    public override void MakeAvailable()
    {
        base.MakeAvailable();

        ShowOisif();
        PlayVFX(true);
        InitAnimation();
    }

    public override void MakeUnavailable()
    {
        base.MakeUnavailable();

        HideOisif();
        PlayVFX(false);
    }

    public override bool Freeze()
    {
        // The base result is ignored; the caller gets the village activity state.
        base.Freeze();

        return isVillageActive;
    }

    public override bool UnFreeze()
    {
        // The animation is reapplied only when the base unfreeze reports true.
        if(base.UnFreeze())
        {
            InitAnimation();
        }

        return isVillageActive;
    }

    private void ShowOisif()
    {
        oisifVisuals?.SetActive(true);
    }

    private void HideOisif()
    {
        oisifVisuals?.SetActive(false);
    }

    private void InitAnimation()
    {
        // An empty name drives nothing. Bool parameters are set to true, Trigger parameters are
        // fired, and other types are ignored.
        if (paramName == "") return;

        if(paramType == AnimatorControllerParameterType.Bool)
        {
            OisifAnimator?.SetBool(paramName, true);
        }

        if (paramType == AnimatorControllerParameterType.Trigger)
        {
            OisifAnimator?.SetTrigger(paramName);
        }
    }

    public void PlayVFX(bool play)
    {
        if (vfx == null) return;

       if(play) vfx?.Play();

       else vfx?.Stop();
    }

    protected override string getStamp()
    {
        return "[VillageProgress SimpleOisif] ";
    }

    public override string stringify()
    {
        return base.stringify() + "\nparamName? " + paramName;
    }
}
