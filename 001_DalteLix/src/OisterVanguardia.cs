/*
 * A touchable respawn point that also serves as a fast-travel station. Finding it records the
 * crossing on the finder's navigator, makes it the current respawn point and revives the dead team
 * around it. Interacting opens the metro map at its arrival connector. It stays unfindable until
 * its signature is in the encyclopedia, which SetActivate adds, and it only listens for other
 * points being promoted while it is findable.
 */
using Cysharp.Threading.Tasks;
using System.Linq;
using DalteLix.PubSub;
using DalteLix.Singleton;
using UnityEngine;
using static DalteLix.PubSub.MessageBroker;

public class OisterVanguardia : OisterTouchable, IRespawnPoint, iStreamCrawler, iTravelSpawner, iSignaturable
{
    [Header("vanguardia setup")]
    public SignatureVanguardia signature;

    [ReadOnly]
    [SerializeField]
    public LDTSpawnerVanguardia arrival;    // LE: arrival going toward the level (spawnpoint)

    private DeadTiniesRespawner respawner;

    public DataSignature GetSignature()
    {
        return signature;
    }

    MonoBehaviour iStreamCrawler.getCrawlerOwner()
    {
        return this;
    }
    /// <summary>
    /// The arrival spawner's uid doubles as this point's unlock uid, serial uid and spawn-data
    /// arrival.
    /// </summary>
    public string unlockUid { get { return arrival.GetSpawnerUid(); } }

    public override string GetSerialUid()
    {
        return unlockUid;
    }

    public override bool isCrawling()
    {
        // Counts as crawling when either the auto respawner or the stream crawler has it active,
        // falling back to the base check otherwise.
        if (AutoRespawner.instance != null && AutoRespawner.instance.IsActiveRespawn(this))
        {
            return true;
        }
        else if (TiniesStreamCrawl.instance != null && TiniesStreamCrawl.instance.isActiveCrawler(this))
        {
            return true;
        }
        return base.isCrawling();
    }

    public NavSpawnData getSpawnData()
    {
        return new NavSpawnData
        {
            sType = SpawnType.vanguard,
            miome = serial.miome,
            arr = arrival.GetSpawnerUid()
        };
    }

    protected override void setupInternal()
    {
        base.setupInternal();
        // Revived members appear two units above this point, each with its own random horizontal
        // offset of up to 1.5 units either way, 0.4 seconds apart.
        respawner = new DeadTiniesRespawner(0.4f, (index) => (Vector2)(transform.position + Vector3.up * 2 + Vector3.right * Random.Range(-1.5f, 1.5f)));
    }

    protected override void setupDelayed()
    {
        base.setupDelayed();

        optInDelay(60);
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();

        // refresh findable state cuz currently used/accessed via shuffler too (NOT optimal)
        if (!Encyclopedia.Instance.Contains(signature))
        {
            SetFindable(false);
        }
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();
    }

    // monitor on/off state change from shuffler
    protected override void ReactFindableStateChange()
    {
        base.ReactFindableStateChange();

        // The promotion subscription follows findability, so a hidden point never reacts to other
        // points being promoted.
        if (IsFindable())
        {
            Singleton<MessageBroker>.instance.Subscribe<PromoteRespawnPointEvent>(OnRespawnPointPromoted);
        }
        else
        {
            Singleton<MessageBroker>.instance.Unsubscribe<PromoteRespawnPointEvent>(OnRespawnPointPromoted);
            optOutDelay();
        }
    }

    protected override void FoundBySelection(BrainBase brain)
    {
        // Unlike the checkpoint, any member finding it, controllable or not, promotes it and
        // triggers a full team respawn.
        base.FoundBySelection(brain);
        var nav = brain.GetConcreteCapacityOfType<KappaNavigator>();
        if (nav == null)
        {
            Debug.LogWarning("no navigator on " + brain.name, brain);
        }
        else
        {
            nav.onCrossedSpawner(this);
        }
        SaveViewEncyclopedia.SetSeen(signature);

        // unlock encyclo "return to village" level 1
        GlobalGameplayFeatures.Instance.featsExplo.unlock(GameplayFeatureExplo.returnToVillage);

        SetAsCurrentRespawnPoint();
        Respawn();
    }



    // FACET iTouchable
    public override void StartInteraction(BrainBase brain, string action)
    {
        OverlayMapMetro.call(arrival.getConnector());
        HideInteractionInfo();
    }
    //------------

    public void SetActivate()
    {
        // Adding the signature to the encyclopedia and showing the discovery feedback happens only
        // on first activation; later calls only make it findable.
        if (!Encyclopedia.Instance.Contains(signature))
        {
            Encyclopedia.Instance.AddItem(signature);

            CommonUiMgr.instance.discoveryFeedback.callVanguardia(signature);
        }
        SetFindable(true);
    }

    private void OnRespawnPointPromoted(in MessagePayload<PromoteRespawnPointEvent> msg)
    {
        // Leaves the stream crawler whenever any point is promoted; SetAsCurrentRespawnPoint
        // publishes first and then subscribes again, so this point stays subscribed only when it
        // was the one promoted.
        TiniesStreamCrawl.instance?.unsub(this);
    }

    public void SetAsCurrentRespawnPoint()
    {
        Singleton<MessageBroker>.instance.Publish(this, new PromoteRespawnPointEvent(this));
        TiniesStreamCrawl.instance?.sub(this);
    }

    public UniTask Respawn()
    {
        Singleton<MessageBroker>.instance.Publish(this, new CheckpointRespawnEvent(this));
        return respawner.Respawn();
    }

    protected override void evalSanityCheck()
    {
        base.evalSanityCheck();

        sanityAppendState("missing:signature", signature != null);
    }



    #region unused
    public override string stringify()
    {
        return base.stringify();
    }
    #endregion

    #region iRespawnPoint
    string IRespawnPoint.name => name;

    Transform IRespawnPoint.transform => transform;
    #endregion

}
