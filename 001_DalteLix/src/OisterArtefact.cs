/*
 * An artefact that offers a minigame only while its signature is missing from the encyclopedia;
 * once the signature is known, the minigame is unavailable and the object is not materialized.
 * Winning the minigame adds the signature, plays an unlock sound when an emitter is set, and shows
 * the packaging object. Selecting the artefact marks its signature as seen.
 */
using fwp.industries.facebook;
using System;
using UnityEngine;
using UnityEngine.U2D;
using Object = UnityEngine.Object;

public class OisterArtefact : OisterMinigameLauncher, iSignaturable, iTiniesFactoryObject
{
    [SerializeField] private SignatureEncyclopedia signature;

    [Tooltip("what prompt/hint/cardboard will be displayed on pickup")]
    public string hintUid;

    public GameObject packaging;
    [SerializeField] private FMODEmittersBridge fmodEmitterBridge;


    public DataSignature GetSignature()
    {
        return signature;
    }

    public string GetCandidateName()
    {
        return signature.IdentitySub;
    }

    /// <summary>
    /// True once the encyclopedia holds this signature. This turns off both the minigame and
    /// materialization below.
    /// </summary>
    public bool IsKnown
    {
        get { return Encyclopedia.Instance.Contains(signature); }
    }

    protected override void FoundBySelection(BrainBase brain)
    {
        base.FoundBySelection(brain);
        SaveViewEncyclopedia.SetSeen(signature);
    }

    protected override bool MinigameMustBeAvailable()
    {
        if (IsKnown)
        {
            return false;
        }

        return base.MinigameMustBeAvailable();
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        TinyFacebook.sub<OisterArtefact>(this);
    }

    /// <summary>
    /// The known check runs first, so a collected artefact stays unmaterialized whatever the base
    /// rule says.
    /// </summary>
    protected override bool mustBeMaterialized()
    {
        if (!MinigameMustBeAvailable())
        {
            return false;
        }
        return base.mustBeMaterialized();
    }

    void setVisualCollected()
    {
        if (packaging != null)
        {
           packaging?.SetActive(true);
        }
    }

    protected override void OnGameWon()
    {
        base.OnGameWon();
        Harvest();
        if(fmodEmitterBridge != null)
            fmodEmitterBridge.playLocalSfx("artefact_unlock");
        setVisualCollected();
    }


    void Harvest()
    {
        var encyclo = Encyclopedia.Instance;
        // Discovery feedback is called only when AddItem returns true, so a signature that is
        // already present shows nothing again.
        var alNew = encyclo.AddItem(signature);
        if (alNew)
        {
            CommonUiMgr.instance.discoveryFeedback.callArtefact(signature);
        }
    }
}
