/*
 * Makes a critter offer dialog to a selected brain that finds it. Talkability is locked unless a
 * village is focused, and it is re-read on Init and materialize. talkResult holds either a
 * formatted dialog id or text starting with "!", meaning nothing to say. It is refreshed before
 * every interactivity check and after a dialog ends.
 */
using UnityEngine;

public class KappaTalkative : KappaTouchable
{
	const string talkNothingPrefix = "!";

	string talkResult = null;
	
	bool _lockTalkability;

	KappaVillageInfo infoVillage = null;

	public override void Init(BrainBase brain)
	{
        base.Init(brain);

		reevalInteractivity();
    }

	public override void materialize()
	{
		base.materialize();

		// base.materialize has already run by this point, so the object stays subscribed even when
		// this error returns early.
		if(brain == null)
		{
			Debug.LogError("can't mat before init, brain must be present here", this);
			return;
		}

		reevalInteractivity();
	}

	void reevalInteractivity()
	{
		if(MiomesStreamer.isVillageFocused())
			_lockTalkability = false;
		else
			_lockTalkability = true;

		// The lookup repeats only while the cached value is null.
		if(infoVillage == null)
			infoVillage = brain.GetCapacityOfType<KappaVillageInfo>();

		evalSomethingToSay();	
	}

	public override bool IsFindable()
	{
		// A landlord, a critter whose own brain is selected, or a locked critter cannot be found.
		if((bool)infoVillage && infoVillage.IsLandlord)
			return false;

		if(brain.isSelected())
			return false;

		if(_lockTalkability)
			return false;

		return base.IsFindable();
	}

	protected override bool IsSatisfiedBy(BrainBase brain)
	{
		if(!base.IsSatisfiedBy(brain))
			return false;
		// Here brain is the parameter, the finder, not the field: only a selected brain can find a
		// talker.
		if(!brain.isSelected())
			return false;

		return true;
	}

    protected override bool HasInteractivity()
    {
		evalSomethingToSay();
        return HasSomethingToSay();
    }

    bool HasSomethingToSay()
    {
        if (string.IsNullOrEmpty(talkResult))
            return false;

        return !talkResult.StartsWith(talkNothingPrefix);
    }

    public override void SolveInteractionInitiatedBy(BrainBase brain, string action)
    {
        if (!HasSomethingToSay())
            return;

        if (!talkResult.Contains("="))
        {
            Debug.LogError("malformed talk result ? " + talkResult);
            return ;
        }

        // Only the second element is used as the dialog uid; for example, "a=b=c" splits into
        // three parts and passes "b".
        var dialogHolder = talkResult.Split('=');

        TiniesDialogMgr.Instance.callDialogByUid(dialogHolder[1], () =>
        {
            // re evaluate something to say just in case
            evalSomethingToSay();
        }
        );
    }

	public void evalSomethingToSay()
	{
		talkResult = talkNothingPrefix + "nothing to say";

		var critter = brain as BrainCritterTiny;

		if(!_lockTalkability)
		{
            // The first-meeting dialog wins while it is unplayed; the homeless dialog passes
            // replay true, so it stays available after it has played.
            if (injectDialog(critter.signature.talk_meeting_first))
                return;

            if (injectDialog(critter.signature.talk_waiting_homeless, true))
                return;
        }
	}

	bool injectDialog(string duid, bool replay = false)
	{
		if (string.IsNullOrEmpty(duid))
			return false;
		
		if(!replay && TiniesDialogMgr.Instance.isDialogPlayed(duid))
			return false;

		talkResult = ActionDialog.formatForDialog(duid);
		return true;
	}

    public override string stringify()
    {
		string stringy = base.stringify();

		stringy += "\ntalk?" + talkResult;
		stringy += stringifyFormatStatus(!_lockTalkability, "talkability.lock", _lockTalkability? "LOCKED" : "UNLOCKED");

		var critter = brain as BrainCritterTiny;
		if (TiniesDialogMgr.Instance.isDialogPlayed(critter.signature.talk_meeting_first))
			stringy += "\nmet:played";
		if (TiniesDialogMgr.Instance.isDialogPlayed(critter.signature.talk_waiting_homeless))
			stringy += "\nwaiting:played";

		return stringy;
    }
}
