/*
 * A pooled UI bubble that shows a prefab copy looked up by uid, follows a transform and closes on
 * demand or after a lifetime. A subclass's setupPhyla calls fetchCopy, which clears any previous
 * content and instantiates the new prefab under contentPivot. openPhyla shows the bubble, and
 * attachToBrain parents it to the anchor that the brain's visual info gives for its phyType. Each
 * optiUpdate keeps persistant bubbles in the camera frame and counts down the lifetime. closePhyla
 * plays the close animation, then clear() detaches the bubble back under its original parent,
 * hides it and destroys the copy, which is what isRecycled checks.
 */
using UnityEngine;
using fwp.localizator;
using System;
using DalteLix.Map;

public abstract class UiPhyla : TinyObjectUiWorld
{
    /// <summary>
    /// Animator state whose callback tells waitForClosing that the close animation has finished.
    /// </summary>
    private const string anistate_out = "UI_Phyla_Bubble_Close";

    public Transform contentPivot;
    public DataPhylas database;
    [Header("params")]
    [Tooltip("true : va rester visible a l'écran")]
    public bool persistant;

    [Header("debug view")]
    [ReadOnly][SerializeField] private Transform attached;
    /// <summary>
    /// Current prefab copy; while it is null the bubble counts as recycled.
    /// </summary>
    [ReadOnly][SerializeField] private GameObject instance;

    [SerializeField] private BoundingBoxBounds bbox;
    //ou alors il lit le BoundBox de son asset actif.

    private PhylaType phyType;
    /// <summary>
    /// Seconds left before auto-close; -1 means no countdown is running.
    /// </summary>
    private float lifetimeTimer = -1.0f;

    /// <summary>
    /// Parent at creation time; detach reparents the bubble back under it.
    /// </summary>
    private Transform poolerTr;

    private AnimatorStateWrapper animWrapper;

    public abstract UiPhyla setupPhyla(uint type);

    // unity oberver \\

    protected override void uiCreate()
    {
        base.uiCreate();

        // These are exact-type checks, so a class deriving from UiPhylaAction or UiPhylaEmotion
        // would not have phyType set here.
        if( GetType() == typeof(UiPhylaAction))
            phyType = PhylaType.actions;

        if (GetType() == typeof(UiPhylaEmotion))
            phyType = PhylaType.emotions;

        // The parent is captured before the position reset so recycling can later return the
        // bubble under it.
        if (transform.parent != null) poolerTr = transform.parent;

        transform.localPosition = Vector3.zero;
    }

    protected override bool hideOnStartup()
    {
        return true;
    }

    ////utils\\\\

    /// <param name="lifetime">en secondes le temps d'attente avant la fermeture</param>
    public void openPhyla(float lifetime = -1.0f)
    {
        if (Verbosity)
        {
            Debug.Log(getStamp() + " opening phyla");
            Debug.Log("  lifetime?      "+lifetime, this);
            Debug.Log("  persistant?    "+persistant, this);
        }

        // openPhyla(3) starts a 3-second countdown, while openPhyla(), openPhyla(0) or a negative
        // value stores -1 and the bubble stays open until closePhyla.
        lifetimeTimer = lifetime > 0 ? lifetime : -1.0f;

        show();

        // Updates are opted in only when there is per-tick work: frame correction for persistant
        // bubbles or the lifetime countdown.
        if (persistant || lifetimeTimer > 0.0f ) optin_update();
    }


    public UiPhyla attachToBrain (BrainBase brain)
    {
        KappaVisualInfo visual = brain.GetConcreteCapacityOfType<KappaVisualInfo>();
        // The anchor depends on phyType, so action and emotion bubbles can hang from different
        // points of the same brain.
        Transform target = visual.GetPhyla(phyType);

        attachToTransform(target);

        return this;
    }

    public UiPhyla detach ()
    {
        attachToTransform(null);

        return this;
    }

    private UiPhyla attachToTransform(Transform target)
    {
        // on ne supporte pas la mutation de la cible en cours de path

        if(target == null) // on est en recycle a ce moment-là
        {
            // A null target means recycling: the bubble goes back under poolerTr, centred on it.
            transform.SetParent(poolerTr);
            transform.localPosition = Vector3.zero;

            attached = null;
        }
        else
        {
            // spawnAt runs right after reparenting so the bubble jumps to the target's world
            // position at once.
            transform.SetParent(target);
            attached = target;

            // on fait ca tout de suite (et que le parent a bien été set 1 tick avant)
            if (attached != null) spawnAt(target.position);
        }

        return this;
    }

    protected override void optiUpdate()
    {
        base.optiUpdate();

        //on est OK a l'écran ? : doit faire evoluer son orientation
        if (persistant)
            if (isVisible())
            {
                checkOobounds();
            }

        //gestion du lifetime
        if (lifetimeTimer > 0.0f)
        {
            // The timer is reset to -1 before closePhyla so the close fires once and not again on
            // later ticks.
            lifetimeTimer -= Time.deltaTime;

            if (lifetimeTimer <= 0.0f)
            {
                lifetimeTimer = -1.0f;
                closePhyla();
            }
        }
    }

    Vector2 _shift;
    /// <summary>
    /// Each tick the bubble is placed at its attachment point again, then shifted by the camera's
    /// correction if its bounding box falls outside the frame.
    /// </summary>
    private void checkOobounds ()
    {
        //on demande a l'UI de bouger si besoin
        spawnAt(attached.position);
        _shift = TiniesCameraMgr.eye.getInFramePosition(bbox);
        // A non-zero shift moves the bubble by x and y (z kept) and switches it to the UI sorting
        // layer; a zero shift resets sorting and snaps it back to the attachment point.
        if (_shift.sqrMagnitude != 0.0f)
        {
            Vector3 v = transform.position;
            v.x += _shift.x;
            v.y += _shift.y;
            transform.position = v;

            appearance?.SetSortingLayerToUi();
        }
        else
        {
            appearance?.ResetSortingGroup();

            if (attached != null)
                transform.localPosition = Vector3.zero;
        }
    }


    public bool isPhylaOfType (PhylaType ptype)
    {
        switch(ptype)
        {
            case PhylaType.actions:
                // These as-casts also accept subclasses, unlike the exact-type checks in uiCreate.
                return (this as UiPhylaAction) != null;

            case PhylaType.emotions:
                return (this as UiPhylaEmotion) != null;

            default:
                return false;
        }
    }

    protected UiPhyla fetchCopy (string uid)
    {
        GameObject prefab = database.getRef(uid);

        // Clearing first destroys the previous copy, detaches and hides the bubble before the new
        // content goes in.
        clear();

        if(contentPivot == null)
        {
            // Without a pivot the copy is parented to the bubble itself.
            contentPivot = transform;
        }

        instance = Instantiate(prefab, contentPivot);
        instance.transform.localPosition = Vector3.zero;

        // The appearance is refetched whenever the content changes, here after creation and in
        // clear after destruction.
        appearance.refetch();

        return this;
    }

    private void clear()
    {
        // Teardown order: drop pending animation callbacks, stop updates, return to the pooler,
        // hide, then destroy the copy.
        animWrapper?.clear();
        optout_update();

        detach();
        hide();

        if (instance != null)
        {
            // DestroyImmediate removes the copy now rather than at frame end, so the refetch just
            // after no longer sees it.
            DestroyImmediate(instance);
            instance = null;
            appearance.refetch();
        }

        Debug.Log(getStamp()+" cleared", this);
    }


    public bool isRecycled()
    {
        if (instance != null) return false;

        return true;
    }

    public void recycle ()
    {
        // Recycling a bubble that has no copy does nothing.
        if (isRecycled()) return;
        clear();
    }

    // ------------------------------------------------

    public void closePhyla ()
    {
        Debug.Log(getStamp()+" hiding", this);

        // waitForClosing is async void and not awaited, so closePhyla returns at once while the
        // animation plays on.
        waitForClosing();
    }

    private async void waitForClosing ()
    {
        //prepare le wrapper
        if (animWrapper == null) animWrapper = new AnimatorStateWrapper();

        //init
        Animator target = appearance.getAnimator();
        // The wrapper is created once and reused for later closes.
        animWrapper.setup(target);

        //wait for callback
        bool isFinised = false;
        // The callback is registered before the "stop" trigger is set, so reaching the close state
        // cannot be missed.
        animWrapper.call(anistate_out, () =>
        {
            isFinised = true;
        });

        //on déclenche l'action (rolloff)
        target.SetTrigger("stop");

        //on attend que l'animation se termine pour finir effectivement la mort de ce log.
        await Cysharp.Threading.Tasks.UniTask.WaitUntil(() => isFinised);
        // clear() only runs after the close state's callback; until then the bubble stays shown
        // and counts as not recycled.
        Debug.Log(getStamp() + " ending animation done", this);

        // on désactive
        clear();
    }

    public override string stringify()
    {
        string r = base.stringify();

        if (attached != null) r+="\n attached ? "+attached;
        if(persistant) r += "\n persistant ? " + persistant;
        if (lifetimeTimer>0.0f) r += "\n lifetime ? " + lifetimeTimer;
        r+= "\n visible ? "+ isVisible();
        r += "\n last shifting ? " + _shift;

        return r;
    }
}
