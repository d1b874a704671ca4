using fwp.industries.facebook;
using fwp.save;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// discoverable part of the game
/// - sets an encyclopedia
/// - listens to BrainTongue for now
/// </summary>
public abstract class OisterDiscoverable : OisterTouchable, iTiniesSavable, iTiniesFacebook, iSignaturable
{
    [SerializeField]
    protected SignatureEncyclopedia signature;

    // temp value. in case we need to know which brain opened us, simpler than a parameter pass through
    protected BrainBase pickupCandidate;

    private Coroutine _execPickup;

    public bool dontDematOnPickup;

    [SerializeField]
    protected bool detectedByRadar;


    public DataSignature GetSignature()
    {
        return signature;
    }

    public SignatureEncyclopedia GetSignatureEncyclo()
    {
        return signature;
    }

    //-----------------------------------------------------------
    // store
    //-----------------------------------------------------------

    TaveUnlockable save => SaveBlob as TaveUnlockable;


    public override iTinyBlob createBlob()
    {
        return new TaveUnlockable(this);
    }

    public bool IsPickedUp()
    {
        return save != null && save.IsUnlock;
    }

    protected bool isKnownInEncyclopedia()
    {
        if (signature == null)
        {
            return false;
        }

        return SaveViewEncyclopedia.IsUnlocked(signature);
    }


    protected override void setupInternal()
    {
        base.setupInternal();

        // Radar-detected objects have selection delayed.
        _delay_selection = detectedByRadar;
    }

    protected override void setupDelayed()
    {
        base.setupDelayed();

        // Only radar items still unpicked register and trigger a radar search.
        if (detectedByRadar && IsPickedUp() == false)
        {
            TinyFacebook.sub(this);
            CommonUiMgr.instance.fossilRadar.TryFindFossils();
        }
    }

    protected override void build()
    {
        base.build();
    }

    /// <summary>
    /// only needed for in-the-middle events - don't need to config this for simple objects
    /// </summary>
    /// <returns></returns>
    protected virtual string GetSubpartUID()
    {
        // Empty means no subpart event is posted on pickup.
        return string.Empty;
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();

        // Without a signature nothing can be added to the encyclopedia, so pickup is disabled.
        if (signature == null)
        {
            makeUnpickable();
        }

        if (IsPickedUp())
        {
            makeUnpickable();

            // A picked-up item stays unpickable; dontDematOnPickup keeps it visible.
            if (dontDematOnPickup == false)
            {
                dematerialize();
            }
        }
    }

    /// <summary>
    /// Ovewrite - be sure to call base
    /// - Must receive a highlight triggered by the selection
    /// </summary>
    /// <param name="brain"></param>
    protected override void FoundBySelection(BrainBase brain)
    {
        base.FoundBySelection(brain);

        // sure this is a valid highlight ? (linger here)
        SaveViewEncyclopedia.SetSeen(signature);
    }

    public void makeUnpickable()
    {
        SetFindable(false);
    }

    // ----

    public sealed override void StartInteraction(BrainBase brain, string actionUid)
    {
        // Pickup is refused while any dialog is live.
        if (canPickup() == false)
        {
            return;
        }

        // override succeed action if hand is linked  ????
        brain.Appearance.SetTrigger("override_pickUp");

        if (IsPickedUp() == false)
        {
            pickupCandidate = brain;
            doPickup();

            // Once known, other trinkets of the same sub identity are made unpickable.
            if (mustBroadcastUnpickable())
            {
                broadcastUnpickable();
            }
        }
        else
        {
            // Already picked up: only the other trinkets are disabled.
            onPickedUpTooMany();
        }
    }

    protected virtual void onPickedUpTooMany()
    {
        broadcastUnpickable();
    }

    protected virtual bool mustBroadcastUnpickable()
    {
        return isKnownInEncyclopedia();
    }

    protected virtual bool canPickup()
    {
        // some mini games can fuck up the order of things
        // by faking a discover, and letting the dialog box 
        // after without possible interaction.
        if (TiniesDialogMgr.Instance != null &&
            TiniesDialogMgr.Instance.IsAnyDialogLive)
        {
            return false;
        }

        return true;
    }

    protected virtual void doPickup()
    {
        // Guards against a second pickup while one is running.
        if (_execPickup != null)
        {
            Debug.LogError("no redo");
            return;
        }

        _execPickup = StartCoroutine(ExecPickup());

        if (detectedByRadar)
        {
            CommonUiMgr.instance.fossilRadar.UpdateFossilCount(this);
        }
    }

    protected virtual IEnumerator ExecPrePickup()
    {
        yield return null;
    }


    IEnumerator ExecPickup()
    {
        SetFindable(false);

        yield return ExecPrePickup();

        // Comparing before and after the Add tells a new discovery from a repeat.
        bool wasAlreadyKnown = isKnownInEncyclopedia();

        SaveViewEncyclopedia.Add(signature);

        bool isKnownNow = isKnownInEncyclopedia();

        // New discovery pops the discover feedback; otherwise the trinket feedback.
        popFeedback(wasAlreadyKnown == isKnownNow ? false : true);

        TiniesAchievements.Instance?.checkAll();

        // #1 - post event to save 
        string uid = GetSubpartUID();
        if (string.IsNullOrEmpty(uid) == false)
        {
            SaveViewEvents.PostGlobals.onPickupSubPart(signature.Identity, uid);
        }

        yield return null;

        // The saved flag is set only after the pre-pickup and feedback, one frame later.
        save.Set(true);

        if (dontDematOnPickup == false)
        {
            dematerialize();
        }

        // Cleared last; if the object is disabled mid-coroutine this never runs and doPickup stays
        // blocked.
        _execPickup = null;
    }

    void popFeedback(bool justDiscovered)
    {
        if (justDiscovered)
        {
            CommonUiMgr.instance.discoveryFeedback.callDiscover(signature);
            return;
        }

        CommonUiMgr.instance.discoveryFeedback.callTrinket(signature);
    }

    public override void onMiomeUnloadEarly()
    {
        base.onMiomeUnloadEarly();

        // Important - in case of dematerialize occured externally
        if (detectedByRadar &&
            IsPickedUp() == false)
        {
            CommonUiMgr.instance.fossilRadar.OnFossilDemat(this);
        }
    }

    // any incomming object is notified to be unpicked (by sig.sub...). no need to address to anything, we really just need to disable a functionnality
    private void broadcastUnpickable()
    {
        // let's broadcast to other Trinket - same "source", but not saved uid. should be a targetting thing 
        var list = TinyFacebook.getGroup<OisterTrinket>();
        if (list == null)
        {
            Debug.LogWarning("trinkets array is null ? can't disable pickup", this);
            return;
        }

        foreach (OisterTrinket trinket in list)
        {
            // Matching is by sub identity, so trinkets without a saved uid are covered too.
            if (trinket.signature.isSub(signature.IdentitySub))
            {
                trinket.makeUnpickable();
            }
        }
    }


    //-----------------------------------------------------------
    // DEBUG tools
    //-----------------------------------------------------------


    public override string stringify()
    {
        string str = base.stringify();

        if (signature == null)
        {
            str += " no signature ?";
        }
        else
        {
            str += "\nsignature: " + signature; // doesn't call this ovveride class
        }

        if (Application.isPlaying)
        {
            str += stringifyFormatStatus(IsPickedUp(), "IsPickedUp()");
            str += stringifyFormatStatus(canPickup(), "canPickup()");

            if (Encyclopedia.Instance != null)
            {
                str += stringifyFormatStatus(isKnownInEncyclopedia(), "isKnownInEncyclopedia()");
                if (isKnownInEncyclopedia() == false)
                {
                    str += "[NOT UNLOCKED]";
                    str += stringifyFormatStatus(Encyclopedia.Instance.Contains(signature), "encyclo.contains");

                    EncyclopedicData data = SaveViewEncyclopedia.GetData(signature.Identity);
                    if (data == null)
                    {
                        str += "no encyclo data for : " + signature.Identity;
                    }
                    else
                    {
                        str += "encyclo.data : " + data.stringify();
                    }
                }
            }
        }

        return str;
    }
}
