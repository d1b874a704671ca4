/*
 * Marks a spot where a carried portable of one configured sub-type can be placed, and keeps a
 * saved bool recording whether the spot is filled. On materialize it looks up the matching
 * portable from BrainPortableManager asynchronously. It then listens to that portable's events,
 * showing the ghost sprite while the portable is attached and hiding it when the portable is
 * dropped. Interaction sets the saved flag, sends the portable to the target transform through its
 * go-in-position state, and reports it to the manager once it reaches the dummy state. On load, a
 * filled spot puts the portable back at the target unless dontRespawnDeposited is set.
 */
using Cysharp.Threading.Tasks;
using fwp.save;
using System.Collections;
using UnityEngine;

public class OisterDepositArea : OisterTouchable, iTiniesSavable, iTiniesFacebook
{
    [Header("Deposit")]
    [SerializeField]
    private SignaturePortable portableType;
    [SerializeField]
    [Tooltip("object avec lequel on aligne le portable")]
    private Transform ghostAlign;


    [SerializeField]
    [Tooltip("feedback")]
    private SpriteRenderer ghost;

    [SerializeField]
    [ReadOnly]
    private BrainPortable portable;

    public bool dontRespawnDeposited;

    protected override void reactMaterialize()
    {
        base.reactMaterialize();

        TinyFacebook.sub(this);

        MaterializeAsync().Forget();
    }

    async UniTaskVoid MaterializeAsync()
    {
        // The lookup happens only while no portable is cached, so later materializations reuse the
        // stored reference.
        if (portable == null)
        {
            // init case - wait for init
            BrainPortable brain = await GetPortable();
            portable = brain;
        }

        // arbitrary watch when dispatched
        KappaEventDispatcher eventor = portable.GetConcreteCapacityOfType<KappaEventDispatcher>();
        // Removed again in reactDematerialize, so each materialize and dematerialize pair adds and
        // removes one handler.
        eventor.eventDispatched += OnEventDispatchedFromPortable;

        // #2 : prevent the area to be visible if it's not of the type of the one carried ?
        SetAreaVisible(portable.GetConcreteCapacityOfType<KappaToBeCarried>().IsBeingCarried());
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();

        if (portable == null)
        {
            return;
        }

        // arbitrary unwatch when dispatched
        KappaEventDispatcher eventor = portable.GetConcreteCapacityOfType<KappaEventDispatcher>();
        eventor.eventDispatched -= OnEventDispatchedFromPortable;

        // upsy hack
        if (save.Filled)
        {
            portable.dematerialize();
        }
    }

    UniTask<BrainPortable> GetPortable()
    {
        // Both cancellation tokens are attached, so the lookup is dropped if this object is
        // destroyed or its materialize token is cancelled.
        return BrainPortableManager
            .instance
            .GetPortableOfSubMetaType(portableType.IdentitySub)
            .AttachExternalCancellation(this.GetCancellationTokenOnDestroy())
            .AttachExternalCancellation(MatToken);
    }


    public void OnEventDispatchedFromPortable(object sender, int eventHash)
    {
        // Only ATTACHED and DROPPED change the ghost; any other event hash is ignored.
        if (eventHash == GameplayEvents.ATTACHED)
        {
            SetAreaVisible(true);
            return;
        }

        if (eventHash == GameplayEvents.DROPPED)
        {
            SetAreaVisible(false);
        }
    }

    void SetAreaVisible(bool value)
    {
        if (ghost == null)
        {
            return;
        }

        ghost.enabled = value;
    }


    public override bool IsSatisfiedBy(BrainBase brain)
    {
        // Accepts a brain only if the base check passes and the brain is a BrainPortable whose
        // sub-identity equals the configured portableType.
        if (base.IsSatisfiedBy(brain))
        {
            BrainPortable portable = brain as BrainPortable;
            if (portable != null)
            {
                return portable.signature.IdentitySub == portableType.IdentitySub;
            }
        }

        return false;
    }

    public override void StartInteraction(BrainBase brain, string action)
    {
        BrainPortable portable = brain as BrainPortable;
        if (portable == null)
        {
            Debug.LogWarning("not a portable ?");
            return;
        }

        // The flag is set before the move begins, so a second placement attempt during the move is
        // refused.
        if (save.Filled)
        {
            Debug.LogWarning("already filled ?");
            return;
        }

        save.Set(true);

        StartCoroutine(execPortableToPlace(portable));
    }

    private IEnumerator execPortableToPlace(
        BrainPortable portable)
    {
        PutPortableInPlace(portable);

        // Checks once per frame and tells the manager only after the portable's controller is in
        // the MastaDummyAI state.
        yield return new WaitUntil(() =>
        {
            return portable.controller.IsAtState<MastaDummyAI>();
        });


        BrainPortableManager.instance.MarkPortableAsInPlace(
            portableType.IdentitySub
        );
    }

    public void PutPortableInPlace(
        BrainPortable portable)
    {
        MastaGoInPositionInput going = portable.controller.GetStateOfType<MastaGoInPositionInput>();
        going.position = GetTarget();
        portable.controller.SetState(going);
    }

    /// <summary>
    /// tranfo with down align implied ?
    /// </summary>
    /// <returns></returns>
    private Transform GetTarget()
    {
        // ghostAlign wins when it is set; otherwise the portable lines up with this object's own
        // transform.
        if (ghostAlign != null)
        {
            return ghostAlign;
        }

        return transform;
    }

    //-----------------------------------------------------------
    // Storable
    //-----------------------------------------------------------

    StorableData save => SaveBlob as StorableData;

    public override iTinyBlob createBlob()
    {
        return new StorableData(this);
    }

    public override void deserialize(iSaveBlob blob)
    {
        base.deserialize(blob);

        // Only a filled save starts the respawn, and DeserializeAsync is started without being
        // awaited.
        if (save.Filled)
        {
            DeserializeAsync();
        }
    }

    async UniTaskVoid DeserializeAsync()
    {
        if (dontRespawnDeposited)
        {
            return;
        }

        if (portable == null)
        {
            BrainPortable brain = await GetPortable();
            portable = brain;
        }

        Transform target = GetTarget();

        // Position and rotation are set to the target before materializing, and then the
        // go-in-position state is applied again.
        portable.transform.position = target.position;
        portable.transform.rotation = target.rotation;

        portable.materialize();
        PutPortableInPlace(portable);
    }



    [System.Serializable]
    class StorableData : TaveBool
    {
        /// <summary>
        /// Filled is the single bool held by the TaveBool base class.
        /// </summary>
        public bool Filled => Get();

        public StorableData(iSaveSerializer serializer) : base(serializer)
        {
        }

        protected override string stringify()
        {
            return base.stringify() + " filled? " + Filled;
        }
    }
}
