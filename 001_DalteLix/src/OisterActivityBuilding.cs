/*
 * Runs a building's landlord activity: it ties a villager critter (the landlord, named by the
 * building's signature) to the building and plays the building's dialogs around a subclass-defined
 * activity. Placement calls onBuildingPlaced, then linkLandlord, which either spawns the landlord
 * through a coroutine or links the one already held; doLinkLord then places it at uiPosition and
 * notifies listeners, and loseLandlord undoes this. The landlord field and the soil and care flags
 * gate isAvailable, evalInterruptions and MustExpress together. The first-meeting dialog from the
 * signature takes priority over every other dialog choice until it has been played.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using Cysharp.Threading.Tasks;
using DalteLix.Displayable;
using DalteLix.Tico;
using UnityEngine;

public abstract class OisterActivityBuilding : OisterActivityTrigger
{
	protected const string activity_prefix_building = "building";
	protected const string activity_building_default = "building=ok";

	/// <summary>
	/// When set, execTriggerActivity plays only the signature's disabled dialog and skips the
	/// intro, the activity and the outro.
	/// </summary>
	[SerializeField]
	bool feature_disableFeature;

	[SerializeField, ReadOnly] BrainCritterTiny _landlord = null; // some villager associate with this building, to give purpose and meaning to its furthered feature ?
	[SerializeField, ReadOnly]
	protected OisterBuilding building = null;

	/// <summary>
	/// Invoked with true at the end of doLinkLord and with false in loseLandlord, so listeners can
	/// refresh.
	/// </summary>
	public System.Action<bool> onLordPresence = null;

	/// <summary>
	/// While either of these flags is set, isAvailable returns false and evalInterruptions piles an
	/// interruption for it.
	/// </summary>
	protected bool isBuildingSoil = false;
	protected bool isInCareEvent = false;


	#region getters

	/// <summary>
	/// Reads the landlord signature from the building's SignatureBuilding; gives null when there is
	/// no building or the signature is of another type, and logs an error in the second case.
	/// </summary>
	public SignatureEncyclopedia TinySignature
	{
		get
		{
			if (building == null) { return null; }
			var bsig = (building.signature as SignatureBuilding);
			if (bsig == null) 
			{
				Debug.LogError("no signature on building?" + building, building);
				return null;
			}
			return (bsig.landlord);
		}
	}

	/// <summary>
	/// Read after ExecBuildingActivity to choose the fail dialog instead of the exit dialog.
	/// </summary>
	protected virtual bool HasFailed => false;

	/// <summary>
	/// True only when a landlord signature exists and its identity is already in the Encyclopedia;
	/// linkLandlord does nothing until then.
	/// </summary>
	public bool KnownLandlord
	{
		get
		{
			if (TinySignature == null) { return false; }
			var tidy = TinySignature.Identity;
			return (Encyclopedia.Instance.Contains(tidy));
		}
	}


	public BrainCritterTiny Landlord => _landlord;
	public bool HasLandlordAssigned => _landlord != null;

	protected override string GetActivityCinematicBlockerUid() { return "activity:" + BuildingSignature.IdentitySub; }

	protected SignatureBuilding BuildingSignature => building.BuildingSignature;
	public virtual bool IsBuildingSoil { get { return isBuildingSoil; } set { isBuildingSoil = value; } }
	public virtual bool IsInCareEvent { get { return isInCareEvent; } set { isInCareEvent = value;} }

	/// <summary>
	/// Compares the currently selected tiny's signature with this building's landlord signature;
	/// false when nothing is selected.
	/// </summary>
	public bool IsSelectionLord
    {
        get
        {
			var slection = TinySelector.instance.getCurrentTiny();
			if(slection!=null && slection.signature.compare(TinySignature))
            {
				return (true);
            }
			return (false);
        }
    }

	#endregion getters

			// ==============================

	protected override void validate(bool force = false)
	{
		base.validate(force);

		if(TinySignature==null)
        {
		}
	}

	protected sealed override void onMiomeLinked()
    {
		base.onMiomeLinked();
    }

	protected override Ticond[] GetTiconds() { return (new Ticond[0]); }

	/// <summary>
	/// A building without a linked landlord is never available, whatever the base class decides.
	/// </summary>
	protected override bool isAvailable()
	{
		if (HasLandlordAssigned == false) { return (false); }
		if (isBuildingSoil) { return (false); }
		if (isInCareEvent) { return (false); }

		return base.isAvailable();
	}

    #region sanity checks

    protected override void evalSanityCheck()
    {
		base.evalSanityCheck();
		sanityAppendState("tiny signature", TinySignature!=null);
		sanityAppendState(activity_prefix_building, building != null);
    }

    #endregion sanity checks

    public virtual void onBuildingPlaced() { 
		linkLandlord(); 
	}

	/// <summary>
	/// The skip checks run in order: codex buildings, landlords not yet in the Encyclopedia, and a
	/// landlord that is the current selection are all left unlinked.
	/// </summary>
	public void linkLandlord()
    {
		// skip if codex building
		if (BuildingSignature.IsCodex) { return; }

		// skip if we done know this guy yet !
		if (KnownLandlord == false) { return; }

		// skip if the landlord is currently selected
		if (IsSelectionLord) { return; }

		// With no landlord held, the coroutine fetches one and links it later; otherwise the held
		// one is placed and linked again at once.
		if (Landlord == null) { StartCoroutine(execSpawnLord()); } else { doLinkLord(); }



	}


	IEnumerator execSpawnLord()
	{		
		// Guards against a second spawn once a landlord is linked; HasLandlordAssigned stays false
		// during the wait below.
		if(HasLandlordAssigned) 
		{
			Debug.LogError("should not be already assigned", this);
			yield break;
		}

		var tidy = TinySignature.Identity;

		// Reuses a live instance found by the identity's sub value, and asks the factory for a new
		// one only when none is found.
		BrainCritterTiny landlord = SignatureTiny.browse(tidy.sub);
		if (landlord == null) { landlord = FactoryTiny.get().extract(tidy.sub); }

		// _landlord is assigned only once the critter reports IsReadyDelayed, so doLinkLord never
		// acts on a half-initialised critter.
		yield return (new WaitUntil(() => { return (landlord.IsReadyDelayed); }));
		_landlord = landlord;

		doLinkLord();
	}

	void doLinkLord()
    {
		// The landlord's village info points back to this building before it is shown;
		// loseLandlord clears the same reference.
		_landlord.GetCapacityOfType<KappaVillageInfo>().setLandlord(this);
		if (!_landlord.isMaterialized())
		{
			_landlord.materialize();
		}
		_landlord.spawnAt(uiPosition.position);
		_landlord.spawnOnGround();

		// The landlord is made non-playable while it is tied to the building.
		BrainUtility.SetPlayable(_landlord, false);

		reactLordPresence(true);
		onLordPresence?.Invoke(true); // tell the interfaces to refresh

		// Called after the presence callbacks so the interactivity check sees the landlord as
		// linked.
		refreshInteractivity(); // eval if the landlord is happy
		SetFindable(true);
	}

	// ==========================

	protected virtual void reactLordPresence(bool presence)
    {
    }

	// ============================

	// release the landlord of its duty & mobilize it again
	public BrainCritterTiny loseLandlord(bool moveToBidonville)
	{
		// While the activity runs, the landlord is kept and null is returned, so callers must
		// handle a null result.
		if (IsActivityExecuting)
		{
			Debug.LogWarning("can't unlink landlord from active activity !", this);
			Debug.LogWarning(getStamp() + " activity : " + name+" , seems to be running ? but trying to unlink landlord here", this);
			return (null);
		}

		// Returns the previous landlord, or null if none was held; listeners and interactivity are
		// refreshed even when there was none.
		var ll = _landlord;
		if (ll != null)
		{
			if (moveToBidonville)
			{
				LandlordSpawners.instance.spawnHomeless(ll, null);
			}
			ll.GetCapacityOfType<KappaVillageInfo>().setLandlord(null);

		}
		_landlord = null;

		onLordPresence?.Invoke(false); // tell the interfaces to refresh
		refreshInteractivity(); // eval if the landlord is happy
		OisterActivityTrigger.eventEvalInteract(false);

		return (ll);
	}

	// ===========================

	protected bool HasPlayedFirst()
    {
		// A signature with no first dialog counts as already played, so first-meeting logic is
		// skipped for it.
		var duidfirst = building.BuildingSignature.dialog_activity.stump_activity_first;
		if (string.IsNullOrEmpty(duidfirst)) { return (true); }
		return (TiniesDialogMgr.Instance.isDialogPlayed(duidfirst));
    }

	protected sealed override IEnumerator execTriggerActivity()
	{
		yield return (base.execTriggerActivity());
		if (feature_disableFeature)
		{
			Debug.LogWarning("[DISABLED FEATURE]\tplaying diasabled dialog (see prefab inspector)");
			yield return (ExecDialog(building.BuildingSignature.dialog_activity.stump_activity_disabled));
		}
		else
		{
			// Runs intro, then the subclass activity, then the fail or exit dialog, each waited to
			// completion.
			yield return (ExecDialog(GetIntroDialog()));
			yield return (ExecBuildingActivity());
			yield return (ExecDialog(HasFailed?GetFailedDialog():GetOutroDialog()));
		}
	}

	protected virtual string GetIntroDialog() { return (building.BuildingSignature.dialog_activity.stump_activity_intro); }
	protected virtual string GetOutroDialog() { return (building.BuildingSignature.dialog_activity.stump_activity_exit); }
	protected virtual string GetFailedDialog() { return (building.BuildingSignature.dialog_activity.stump_activity_fail); }
	protected virtual string GetDisabledDialog() { return (building.BuildingSignature.dialog_activity.stump_activity_disabled); }

	/// <summary>
	/// A null or empty uid plays nothing, so an override that returns no dialog skips its step.
	/// </summary>
	protected IEnumerator ExecDialog(string duid) {
		if (!string.IsNullOrEmpty(duid))
		{
			yield return (TiniesDialogMgr.Instance.callDialogByUidAsync(duid));
		}
	}

	protected abstract IEnumerator ExecBuildingActivity();

	protected override void evalInterruptions()
    {
		base.evalInterruptions();

		// The selected-landlord, care-event and soil-building states each block the activity while
		// true.
		pileInterruption("lord.selected", TinySelector.instance.isCurrentSelection(Landlord));
		pileInterruption("care.event", isInCareEvent);
		pileInterruption("care.salete", isBuildingSoil);
		

	}

	/// <summary>
	/// True when the subclass reports nothing new to express.
	/// </summary>
	protected virtual bool MustDialogNoContent()
	{
		if (EvalMustExpress() == false) { return (true); }
		return (false);
	}

	/// <summary>
	/// Priority: the unplayed first dialog, then, when there is no new content, the prologue dialog
	/// while the prologue plays, then the no-content dialog; if none applies, only a warning is
	/// logged.
	/// </summary>
	protected override void evalOverrides()
	{
		base.evalOverrides();

		if (HasPlayedFirst() == false)
		{
			pileOverrideDialog(building.BuildingSignature.dialog_activity.stump_activity_first);
			return;
		}

		if (MustDialogNoContent())
		{

			if (SaveViewEvents.IsPlayingPrologue())
			{
				pileOverrideDialog(building.BuildingSignature.dialog_activity.stump_activity_prologue);
				return;
			}

			if (!string.IsNullOrEmpty(building.BuildingSignature.dialog_activity.stump_activity_no_content))
			{
				pileOverrideDialog(building.BuildingSignature.dialog_activity.stump_activity_no_content);
				return;
			}
			Debug.LogWarning("activity: no new content but nothing to say about it", this);
		}
	}

	protected override void ActivityEnded(ActivityAction act)
    {
		base.ActivityEnded(act);
		// Ending on the first-meeting dialog is what unlocks the building's feature.
		if (act!=null && act.value == building.BuildingSignature.dialog_activity.stump_activity_first)
        {
			onFeatureUnlocked();
        }


	}

	protected virtual void onFeatureUnlocked()
    {

    }

	/// <summary>
	/// Order matters: an unavailable building never expresses, an unplayed first dialog expresses
	/// even when interrupted, and only after that do interruptions and the subclass check decide.
	/// </summary>
	protected sealed override bool MustExpress()
	{
		if (base.MustExpress() == false) { return (false); }
		if (isAvailable()== false) { return false; }
		// when haven't met the first time -> suggest!
		if (HasPlayedFirst() == false) { return (true); }
		if (IsInterrupted()) { return (false); }

		return (EvalMustExpress());
	}

	protected virtual bool EvalMustExpress()
	{
		return (false);
	}

	protected override void OnExpressingStart()
	{
		if (Landlord != null)
		{
			// The landlord performs the expression chosen by the base trigger.
			Landlord.GetCapacityOfType<KappaToExpress>().Express(_expressPhyla);
		}
	}

	protected override void OnExpressingStop()
	{
		if (Landlord != null)
		{
			Landlord.GetCapacityOfType<KappaToExpress>().Stop();
		}

	}

	public override string stringify()
	{
		var str = "";

		str += base.stringify();

		str += "\n[Activity.building]";
		str += stringifyFormatStatus(KnownLandlord, "KnownLandlord");
		str += stringifyFormatStatus(HasLandlordAssigned, "HasLandlordAssigned");
		str += stringifyFormatStatus(TiniesDialogMgr.Instance.isDialogPlayed(building.BuildingSignature.dialog_activity.stump_activity_first), "stump_activity_first");
		str += stringifyFormatStatus(MustDialogNoContent(), "NewContent");

		return (str);
	}

}
