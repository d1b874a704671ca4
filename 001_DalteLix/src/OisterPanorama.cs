/*
 * Runs a panorama vista. An interaction with an ornament and a signature set starts a coroutine
 * that walks the current tiny to sitPosition and sets its sitting and looking animations. It then
 * enables the framing virtual camera for panoramaDuration and reverses the animations afterwards.
 * On the first viewing, when the save is not unlocked, it records the discovery and marks the
 * save. Selection stays queued on this object for the whole sequence, and findability returns
 * resetTimer seconds after the animations end.
 */
using Cinemachine;
using System.Collections;
using UnityEngine;
using static ISelectable;
using fwp.save;
using System;
public class OisterPanorama : OisterTouchable, ISelectableAbsorb, iTiniesSavable
{
    public SignaturePanorama signature;
    [SerializeField] private float panoramaDuration = 3.5f;
    [Tooltip("camera pour le panorama")] public CinemachineVirtualCamera vcamFraming;
    public Transform sitPosition;
    [Tooltip("temps necessaire (en secondes) pour pouvoir reinteragir avec ce vista")] public float resetTimer = 1;
    [Tooltip("ornements qui seront unlocks apres avoir découvert ce vista")] public VillageOrnement ornement;
    [Header("fsm panorama postcard")]
    [Tooltip("quand le panorama est fini : postcard")]
    public string onPanoramaWatchedPostcard;

    public DataSignature GetSignature()
    {
        return signature;
    }

    #region save

    /// <summary>
    /// Cast of the blob created by createBlob. Its IsUnlock records whether the vista has been
    /// discovered.
    /// </summary>
    private TaveUnlockable save => SaveBlob as TaveUnlockable;
     

    public override iTinyBlob createBlob()
    {
        return new TaveUnlockable(this);
    }

    #endregion

    // panorama
    bool AlreadyDone => save.IsUnlock;


    public override void StartInteraction(BrainBase brain, string action)
    {
        // An ornament of none makes the interaction do nothing.
        if (ornement == VillageOrnement.none)
        {
            return;
        }
        if (signature == null)
        {
            Debug.LogError("can't exec pano without a signature, none setup", this);
            return;
        }
        // Each phase is awaited in turn: before, camera, then the optional discovery, then after.
        StartCoroutine(StartInteraction_routine());
    }

    IEnumerator StartInteraction_routine()
    {
        yield return BeforePanorama();
        yield return BeginPanorama();

        // Discovery runs only after the camera has been turned off, so the first viewing plays the
        // full panorama before validation.
        if (!AlreadyDone)
            DiscoveryValidation();

        yield return AfterPanorama();
    }

    IEnumerator BeforePanorama()
    {
        SetFindable(false);
        // Released by unqueueSelection in AfterPanorama.
        TinySelector.instance.queueSelection(this, true);
        FmodWrapper.Wrapper.playGlobalEmitter("panorama_discovery");
        BrainCritterTiny tiniesToAnimMove = TinySelector.instance.getCurrentTiny();
        MoveTinyToPos(tiniesToAnimMove, sitPosition);
        // The walk gets 0.4 s before the sit animations start; the camera starts 0.6 s after the
        // interaction.
        yield return new WaitForSeconds(0.4f);
        AnimateTiny(tiniesToAnimMove, "sideSitting", true);
        AnimateTiny(tiniesToAnimMove, "override_looking", true);
        yield return new WaitForSeconds(0.2f);
    }

    IEnumerator BeginPanorama()
    {
        vcamFraming.enabled = true;
        yield return new WaitForSeconds(panoramaDuration);
        vcamFraming.enabled = false;
    }

    IEnumerator AfterPanorama()
    {
        // The current tiny is fetched again here rather than reused from BeforePanorama.
        BrainCritterTiny tinies = TinySelector.instance.getCurrentTiny();
        AnimateTiny(tinies, "sideSitting", false);
        AnimateTiny(tinies, "override_looking", false);
        yield return new WaitForSeconds(0.2f);
        TinySelector.instance.unqueueSelection(this);
        // Example: resetTimer 1 makes the vista findable about 1.2 s after the camera is disabled.
        yield return new WaitForSeconds(resetTimer);
        SetFindable(true);
    }
   
    void DiscoveryValidation()
    {
        // Adding to the Encyclopedia, priming the ornament and showing the feedback happen only if
        // the signature is absent, but the save is set in every case.
        if (!Encyclopedia.Instance.Contains(signature))
        {
            Encyclopedia.Instance.AddItem(signature);
            GlobalVillageFeatures.Instance.ornements.prime(ornement);
            CommonUiMgr.instance.discoveryFeedback.callVista(this);
        }
        save.Set(true);
        // The postcard is sent only when a name is configured.
        if (!string.IsNullOrEmpty(onPanoramaWatchedPostcard))
        {
            PostOffice.fetchPost("PO&globals").sendPostcard(onPanoramaWatchedPostcard, true);
        }
    }

    void MoveTinyToPos(BrainBase brainToOrder, Transform destination)
    {
        BrainSelector brainSelector = new BrainSelector
        {
            selector = BrainSelector.SelectorType.ByReference,
            reference = brainToOrder
        };
        MoveTinyToPos(brainSelector, destination);
    }
    void MoveTinyToPos(BrainSelector brainToOrder, Transform destination)
    {
        new TicoutOrderToGoTo
        {
            brainToOrder=brainToOrder,
            destination=destination
        }.Execute();
    }
    /// <summary>
    /// A null tiny is skipped by the null-conditional.
    /// </summary>
    void AnimateTiny(BrainBase merlieToAnimate, string paramName, bool paramValue)
        => merlieToAnimate?.
                Appearance.
                SetBool(paramName, paramValue);

    #region absorbe
    /// <summary>
    /// Absorbs selection; the selection callbacks below do nothing.
    /// </summary>
    public bool isAbsorb() => true;

    public void onSelected()
    {
        
    }

    public void onUnselected()
    {
        
    }
    public bool IsSelectable() => true;
    #endregion
}
