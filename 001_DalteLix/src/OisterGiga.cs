/*
 * An interactable landmark. On the first interaction it records its signature in the encyclopedia
 * and posts a postcard, plays a short surprised reaction from the current tiny's circus members,
 * then launches an animatic video that ends at a chosen arrival. Its crossed state comes from the
 * encyclopedia save and drives findability, the "before"/"after" visual state and the proximity
 * sensor. Validation forces one-shot use and copies the population count required by the signature
 * onto the first ticond.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DalteLix.Tico;
using fwp.save;
using System;

public class OisterGiga : OisterTico, iSignaturable
{
    /// <summary>
    /// Prefix for postcard ids, followed by the signature uid.
    /// </summary>
    public const string giga_prefix = "giga-";
    /// <summary>
    /// The values are 2, 4, 16, 256 and 65536, with dispenser at 1, so every member has its own
    /// bit.
    /// </summary>
    [System.Flags]
    [System.Serializable]
    public enum Giga
    {
        none = 0,
        backpack = 1 << 1,
        tente = 1 << 2,
        wheel = 1 << 4,
        pump = 1 << 8,
        boat = 1 << 16,
        dispenser = 1 // tutu dispenser
    }
    #region Reference
    public SignatureGiga signature;
    [Header("what destination after video")]
    [SerializeField, Tooltip("dans le cas : on veut pop dans la meme scene qq part")]
    private LDTSpawnerArrival arrivalLocal;
    [SerializeField, Tooltip("dans le cas : on veut pop autre part dans le jeu")]
    private InfoConnectorArrival arrivalElsewhere = new InfoConnectorArrival();// null check
    [SerializeField, Tooltip("Proximity sensor (currently use for Audio sfx)")]
    private ProximitySensor proximitySensor;
    #endregion
    #region Playback
    private TicoutPlayVideo tPlaying;
    #endregion


    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.Interactor;
    }
    public DataSignature GetSignature()
    {
        return signature;
    }

    public InfoConnectorArrival ArrivalDestination
    {
        get
        {
            // A local spawner in the scene takes precedence over the connector to elsewhere.
            if (arrivalLocal != null) 
                return arrivalLocal.getConnector();
            return arrivalElsewhere;
        }
    }

    bool HasBeenCrossed
    {
        get
        {
            // Being unlocked in the encyclopedia is what counts as crossed.
            if (SaveViewEncyclopedia.IsUnlocked(signature))
                return true;
            return false;
        }
    }

	protected override void validate(bool force=false)
    {
        base.validate(force);
        // Only a forced validation searches the children for a spawner, and only when none is
        // assigned.
        if (force && arrivalLocal == null)
            arrivalLocal = GetComponentInChildren<LDTSpawnerArrival>();
        if (!oneShot)
        {
            Debug.LogWarning("giga are one shot, can't be re-done");
            oneShot = true;
            setDirty();
        }
    }

    /// <summary>
    /// Requires the first ticond to be a TicondPopulationCount and copies the signature's required
    /// count into it, marking dirty only when the values differ. For example, a signature needing
    /// 12 and a ticond set to 10 leave the ticond at 12.
    /// </summary>
    protected override void validateInstance(bool force)
    {
        base.validateInstance(force);
        if (ticonds.Length ==0)
        {
            Debug.LogError("giga NEED ticond with pop count", this);
            return;
        }
        var expectPopCount = ticonds[0] as TicondPopulationCount;
        if(expectPopCount == null)
        {
            Debug.LogError("giga:" + name + " must use <TicondPopulationCount> !");
            Debug.LogError("visual ticond is plugged to population count, not condev");
            return;
        }
        var condPopCount = signature.popCount.MainCondition
            as TicondPopulationCount;
        int popValue = condPopCount.requiredCount;
        if (expectPopCount.requiredCount != popValue) { expectPopCount.requiredCount = popValue; setDirty(); }
    }
    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        // Findable only while not yet crossed.
        SetFindable(!HasBeenCrossed);
        refreshAppearance();
    }
    private void refreshAppearance()
    {
        bool crossed = HasBeenCrossed;
        Appearance.toggleVisualState(crossed ? "after" : "before");
        proximitySensor.ToggleState(!crossed);
    }

    protected override void FoundBySelection(BrainBase brain)
    {
        base.FoundBySelection(brain);
        // Logs only when SetSeen returns true.
        if (SaveViewEncyclopedia.SetSeen(signature))
            Terbosity.flow("GIGA", signature.uid.ToString() + ".seen");
    }
    public override void StartInteraction(BrainBase brain, string action)
    {
        base.StartInteraction(brain, action);
        // A later interaction on a crossed giga only logs a warning and starts nothing.
        if (HasBeenCrossed)
        {
            Debug.LogWarning("giga " + signature.uid + " is already unlocked ? is contained in encyclo");
            return;
        }
        proximitySensor.ToggleState(false);
        SetFindable(false);
        Terbosity.flow("GIGA", signature.uid.ToString() + ".crossed");
        // In the demo, the demo-ending animatic is neither added to the encyclopedia nor posted,
        // but the opening sequence and video still run.
        if(TiniesStatics.IsDemo && signature.animatic.IsDemoEndAnimatic)
		{
            Debug.LogWarning("[DEMO] can't record tent giga in DEMO");
        }
        else
		{
            Encyclopedia.Instance.AddItem(signature);
            PostOffice.fetchPost("PO&globals").sendPostcard(giga_prefix + signature.uid);
        }
        
        StartCoroutine(execOpening());
    }

    /// <summary>
    /// Reads the current tiny's circus members, unqueues the active tiny, then triggers "surprised"
    /// on each member with a random 0.05 to 0.1 s gap. After a final 0.5 s it releases saving and
    /// starts the video. With 3 members the whole sequence lasts about 0.98 to 1.13 s.
    /// </summary>
    IEnumerator execOpening()
    {
        
        BrainCritterTiny brain = TinySelector.instance.getCurrentTiny();
        var members = brain.GetCapacityOfType<KappaCircusProxy>().GetMembers();
        TinySelector.instance.unqueueActiveTiny();
        yield return new WaitForSeconds(0.33f);        
        foreach (var member in members)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.05f, 0.1f));
            member.brain.Appearance.SetTrigger("surprised");
        }
        yield return new WaitForSeconds(0.5f);
        SaveMgr.lockSaving(false);
        callVideo();
    }

    /// <summary>
    /// Builds the video outcome from the signature's animatic and the resolved arrival, and keeps
    /// it in tPlaying.
    /// </summary>
    private void callVideo()
    {
        var arrInfo = ArrivalDestination;

        // sequence complete : on lance la video.
        tPlaying = new TicoutPlayVideo
        {
            animatic = signature.animatic,
            miome = arrInfo.Destination,
            arrival = arrInfo.arrival
        };
        tPlaying.Execute();
    }
    public override string stringify()
    {
        var text = base.stringify();
        if (signature == null)
            text += "\n NO SIGNATURE ?";
        else
        {
            text += "\ngiga: " + signature.uid;
            text += stringifyFormatStatus(signature.animatic != null, "has animatic ?");
            text += stringifyFormatStatus(HasBeenCrossed, "giga.HasBeenSolved");
        }
        return text;
    }
}
