/*
 * A touchable checkpoint becomes the team's respawn point when the current leader reaches it,
 * offers manual saves, and lights one stone for each dead team member. Setup builds a respawner
 * that places revived members two units above the stones, and the activation state follows an
 * optional activator that has already been crossed. While materialized it listens for death,
 * resurrection and respawn-point promotion messages. Deaths light the next stone, resurrections
 * dim the last lit one, and a newly promoted point makes this one leave the stream crawler. Manual
 * saves need a primed flag, which a save clears and the leader stepping away sets again.
 */
using Cinemachine;
using Cysharp.Threading.Tasks;
using System.Collections;
using System.Linq;
using DalteLix.PubSub;
using DalteLix.Singleton;
using UnityEngine;
using UnityEngine.Serialization;
using static DalteLix.PubSub.MessageBroker;

public class OisterCheckpoint : OisterTouchable, IRespawnPoint, iStreamCrawler, iTravelSpawner, iSignaturable
{
    //Inspector
    [SerializeField] private SignatureCheckpoint signature;
    [SerializeField] private Transform uiSave_position;
    [SerializeField, Min(0)] private float respawnTimeOffset = 0.4f;
    /// <summary>
    /// Seconds to wait after the unearth starts before the checkpoint becomes findable again.
    /// </summary>
    const float discoveredDelayUnearthed = 0.75f;
#pragma warning disable CS0618 // Type or member is obsolete
    /// <summary>
    /// Used as a stack: SetNextStoneActive lights the first unlit stone in array order,
    /// SetPreviousStoneInactive dims the last lit one, and the respawner uses a dead member's list
    /// index to pick a stone position.
    /// </summary>
    [SerializeField, FormerlySerializedAs("revivePivots")] private Animator[] deathStones;
#pragma warning restore CS0618 // Type or member is obsolete
    [SerializeField] private LDTSpawnerArrival arrival;        // LE: arrival going toward the level (spawnpoint)
    [SerializeField] private ZopoTico activator;
    [SerializeField] private CinemachineVirtualCamera vcam_save;

    // CORE
    private Coroutine activationCoroutine;

    private DeadTiniesRespawner respawner;

    const string BOOL_ACTIVE = "activated";
    const string TRIG_ACTIVE = "unearthed";

    const string anim_base_layer = "Base Layer";
    const string anim_state_name = "LD_Checkpoint_BigBird_Activated";


    /// <summary>
    /// Gates doCheckpointSave so one visit produces at most one save until the leader leaves the
    /// checkpoint.
    /// </summary>
    private bool _savePrimed = false;

    public DataSignature GetSignature()
    {
        return signature;
    }
    MonoBehaviour iStreamCrawler.getCrawlerOwner()
    { return this; }

    public override bool isCrawling()
    {
        if (TiniesStreamCrawl.instance == null) return false;
        return TiniesStreamCrawl.instance.isActiveCrawler(this);
    }

    protected override bool AutoInteractOnTouch()
    {
        return false;
    }

    #region LIFECYCLE

    protected override void setupInternal()
    {
        base.setupInternal();

        // Revived member i appears two units above death stone i, so the number of stones bounds
        // how many indices this lambda can serve.
        respawner = new DeadTiniesRespawner(respawnTimeOffset, (index) => (Vector2)(deathStones[index].transform.position + Vector3.up * 2));
    }

    protected override IEnumerator execDelayedSetup()
    {
        yield return base.execDelayedSetup();

        if (activator != null)
        {
            // The delayed setup waits for the activator to be ready, so setupDelayed can then read
            // its crossed state.
            yield return new WaitUntil(() => activator.IsReadyDelayed);
        }
    }

    protected override void setupDelayed()
    {
        base.setupDelayed();

        // Without an activator the checkpoint starts inactive, as in execDelayedSetup the activator is optional.
        var activate = activator != null && activator.isOnceCrossed();
        // Both the unearthed trigger and findability follow the same flag, so a checkpoint whose
        // activator was never crossed stays buried and cannot be found.
        Appearance.SetBool(BOOL_ACTIVE, activate);

        if (activate)
        {
            Appearance.SetTrigger(TRIG_ACTIVE);
        }

        SetFindable(activate);
    }

    protected override void validateInstance(bool force)
    {
        base.validateInstance(force);

        if (arrival == null)
        {
            arrival = GetComponentInChildren<LDTSpawnerArrival>();
        }
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();

        TinyFacebook.sub(this);
        // Stones are lit for members who were already dead before the death messages were
        // subscribed to.
        UpdateStonesToMatchBodyCount();
        Singleton<MessageBroker>.instance.Subscribe<BrainDeathEvent>(OnBrainDeath);
        Singleton<MessageBroker>.instance.Subscribe<BrainResurrectionEvent>(OnBrainResurrection);
        Singleton<MessageBroker>.instance.Subscribe<PromoteRespawnPointEvent>(OnRespawnPointPromoted);

        _savePrimed = true;
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();

        Singleton<MessageBroker>.instance.Unsubscribe<BrainDeathEvent>(OnBrainDeath);
        Singleton<MessageBroker>.instance.Unsubscribe<BrainResurrectionEvent>(OnBrainResurrection);
        Singleton<MessageBroker>.instance.Unsubscribe<PromoteRespawnPointEvent>(OnRespawnPointPromoted);

        _savePrimed = true;
    }

    #endregion

    private void UpdateStonesToMatchBodyCount()
    {
        foreach (var body in Singleton<TinyTeam>.instance)
        {
            if (BrainUtility.IsDead(body))
            {
                SetNextStoneActive();
            }
        }
    }
    public void OnBrainDeath(in MessagePayload<BrainDeathEvent> msg)
    {
        // Deaths of brains outside the team are ignored, so the stones only count team members.
        if (!BelongsToTheTeam(msg.data.deadBrain)) { return; }

        FmodWrapper.Wrapper.playGlobalEmitter("lose");
        SetNextStoneActive();
    }

    public void OnBrainResurrection(in MessagePayload<BrainResurrectionEvent> msg)
    {
        if (!BelongsToTheTeam(msg.data.resurrectedBrain)) { return; }

        FmodWrapper.Wrapper.playGlobalEmitter("respawn");
        SetPreviousStoneInactive();
    }

    private bool BelongsToTheTeam(BrainBase brain)
    {
        return Singleton<TinyTeam>.instance.Contains(brain);
    }
    private void SetNextStoneActive()
    {
        // Null entries are skipped, so a gap in the array does not stop a later stone from
        // lighting.
        foreach (var stone in deathStones)
        {
            if (stone == null) continue;
            if (stone.GetBool(BOOL_ACTIVE) == false)
            {
                stone.SetBool(BOOL_ACTIVE, true);
                return;
            }
        }
    }

    private void SetPreviousStoneInactive()
    {
        // Walking the array in reverse dims the most recently lit stone first. For example, with
        // stones A, B, C where A and B are lit, a resurrection dims B.
        foreach (var stone in deathStones.Reverse())
        {
            if (stone == null) continue;
            if (stone.GetBool(BOOL_ACTIVE) == true)
            {
                stone.SetBool(BOOL_ACTIVE, false);
                return;
            }
        }
    }

    #region UNEARTH CHECKPOINT

    public void UnlockCheckpoint(bool unlock)
    {
        var animState = Appearance.GetBool(BOOL_ACTIVE);

        // Only a real transition from buried to unlocked hides the checkpoint. It then restarts
        // the reveal timer, so repeated unlocks never stack coroutines.
        if (unlock && !animState)
        {
            SetFindable(false);
            if (activationCoroutine != null) StopCoroutine(activationCoroutine);
            activationCoroutine = StartCoroutine(WaitForActivationAnimationToFinishToBecomeFindable());
        }

        // The activating sound plays only when the animator flag actually flips to unlocked, never
        // on relock or when the state is already set.
        if (Appearance.GetBool(BOOL_ACTIVE) != unlock)
        {
            if (unlock)
                FmodWrapper.Wrapper.playSpecificEmitter(getEmitterEndsWith("SFXCheckpointActivating"), "");
            Appearance.SetBool(BOOL_ACTIVE, unlock);
        }
    }

    IEnumerator WaitForActivationAnimationToFinishToBecomeFindable()
    {
        // Findability returns after a fixed delay rather than when the animation ends.
        yield return new WaitForSeconds(discoveredDelayUnearthed);
        SetFindable(true);
        activationCoroutine = null;
    }

    bool ActivationAnimationIsFinished() => Appearance.GetCurrentAnimatorStateInfo(anim_base_layer).IsName(anim_state_name);

    #endregion

    public override bool CanInteract(BrainBase brain)
    {
        if (!TinySelector.instance.isCurrentControllable(brain))
        {
            return false;
        }

        return base.CanInteract(brain);
    }

    protected override void FoundBySelection(BrainBase brain)
    {
        base.FoundBySelection(brain);

        // Only the currently controllable member makes this the respawn point and revives the
        // dead; other members only register the find and the encyclopedia entry.
        if (TinySelector.instance.isCurrentControllable(brain))
        {
            onTouchedByLeader();
        }

        if (signature != null)
        {
            SaveViewEncyclopedia.SetSeen(signature);
            Encyclopedia.Instance.AddItem(signature);
        }
    }

    private void onTouchedByLeader()
    {
        // The point is promoted before Respawn, so other points have already left the crawler when
        // the respawn message goes out.
        SetAsCurrentRespawnPoint();
        Respawn();
    }

    protected override void UnfoundBySelection(BrainBase brain)
    {
        base.UnfoundBySelection(brain);

        if (!TinySelector.instance.isCurrentControllable(brain)) return;

        // Re-arms the manual save when the controlled member leaves, but not when another member
        // does.
        _savePrimed = true;
    }

    //AS A KEY, I CAN INPUT A MANUAL SAVE
    public override void StartInteraction(BrainBase brain, string action)
    {
        doCheckpointSave("checkpoint:input");
    }



    private void RegisterRespawnPosition()
    {
        // hacky as usual, need to define better protocols for brain to inerface with the select etc
        BrainCritterTiny sel = TinySelector.instance.getCurrentTiny();

        if (sel == null)
        {
            Debug.LogError("no selection when activating cp ?", this);
            return;
        }

        KappaNavigator brainNav = sel.GetConcreteCapacityOfType<KappaNavigator>();

        if (brainNav == null)
        {
            if (Verbosity) DebugLog($"no nav on {sel.name}", this);
        }

        brainNav?.onCrossedSpawner(this);
    }

    void doCheckpointSave(string context)
    {
        // Without a prime the call does nothing at all, not even registering the respawn position.
        if (!_savePrimed) return;
        RegisterRespawnPosition();

        // The prime is cleared before the save-in-progress check, so an input that arrives while a
        // save is already running still uses up the prime.
        _savePrimed = false;

        if (SaveMgr.IsSaving) return;

        SaveMgr.saveCheckpoint(this, context);

        // This class's AutoInteractOnTouch returns false, so here a successful save request always
        // runs the camera and selection sequence.
        if (!AutoInteractOnTouch())
        {
            StartCoroutine(execWaitSave(vcam_save));
        }
    }
    // static for caller convenience
    public static IEnumerator execWaitSave(CinemachineVirtualCamera vcam = null)
    {
        // The optional camera stays enabled for the whole wait, and the selection is parked so no
        // member is active while the save runs.
        if (vcam != null) vcam.enabled = true;

        // store away selection
        var selection = TinySelector.instance.getCurrentTiny();
        // let the main selection deactivate
        TinySelector.instance.unqueueActiveTiny();

        // wait for all gondolas to disappear, otherwise the image will be skewed (see vcam default/zoomed setup)
        // about 3sec
        yield return new WaitForSeconds(3);

        // The fixed three-second wait comes first; the loop then holds until the save manager
        // reports the save is done.
        yield return new WaitUntil(() => !SaveMgr.IsSaving);

        // restore selection
        TinySelector.instance.queueSelection(selection, true);

        if (vcam != null) vcam.enabled = false;
    }

    #region iRespawnPoint
    string IRespawnPoint.name => name;

    Transform IRespawnPoint.transform => transform;

    public void SetAsCurrentRespawnPoint()
    {
        // The promotion is published before this point subscribes to the stream crawler, so any
        // point that was crawling, this one included, unsubscribes first and this one then
        // subscribes last.
        Singleton<MessageBroker>.instance.Publish(this, new PromoteRespawnPointEvent(this));
        TiniesStreamCrawl.instance?.sub(this);
    }

    private void OnRespawnPointPromoted(in MessagePayload<PromoteRespawnPointEvent> msg)
    {
        // Any promotion, including one this checkpoint publishes itself, removes it from the
        // stream crawler; SetAsCurrentRespawnPoint subscribes again afterwards.
        TiniesStreamCrawl.instance?.unsub(this);
    }

    public UniTask Respawn()
    {
        // Listeners hear about the respawn before the first resurrection runs; the returned task
        // completes once every dead member has been revived.
        Singleton<MessageBroker>.instance.Publish(this, new CheckpointRespawnEvent(this));
        return respawner.Respawn();
    }
    #endregion

    #region ITravelSpawner
    NavSpawnData iTravelSpawner.getSpawnData()
    {
        return new NavSpawnData
        {
            sType = SpawnType.checkpoint,
            miome = serial.miome,
            arr = arrival.GetSpawnerUid()
        };
    }

    #endregion

    public override string stringify()
    {
        return base.stringify() + stringifyFormatStatus(_savePrimed, "save.primed");
    }

    protected override void evalSanityCheck()
    {
        base.evalSanityCheck();

        sanityAppendState("missing:arrival", arrival != null);

        // check malformed: X3 _ spliters, etc (only if present)
        if (arrival != null)
        {
            var spawn_uid = arrival.GetSpawnerUid();
            // A uid passes only if splitting on underscores yields at least four parts. For
            // example, a_b_c gives three parts and is reported as malformed, while a_b_c_d passes.
            if (string.IsNullOrEmpty(spawn_uid) || spawn_uid.Split("_").Length <= 3)
            {
                sanityAppendState("malformed:arrival (might be empty or just have prefix, need more than x2 _ to be valid)", false);
            }
        }
    }
}

/// <summary>
/// Message payload naming the respawn point that is reviving the team.
/// </summary>
public readonly struct CheckpointRespawnEvent
{
    public IRespawnPoint respawnPoint { get; }

    public CheckpointRespawnEvent(IRespawnPoint respawnPoint)
    {
        this.respawnPoint = respawnPoint;
    }
}
/// <summary>
/// Message payload naming the point that becomes the current respawn point; points hearing it drop
/// out of the stream crawler.
/// </summary>
public readonly struct PromoteRespawnPointEvent
{
    public IRespawnPoint respawnPoint { get; }

    public PromoteRespawnPointEvent(IRespawnPoint respawnPoint)
    {
        this.respawnPoint = respawnPoint;
    }
}
