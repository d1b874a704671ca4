/*
 * Building whose activity plays a single dialog picked from an ordered list of condition and
 * dialog pairs. The pick is refreshed in PrewarmInteractivityCheck; the building expresses while
 * that dialog is unplayed, and picks starting with "!" interrupt it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class OisterActivityDialogsCond : OisterActivityBuilding
{
	//	--- swith from first&last/others&last to sequential condev dialog

	public DialogCondition[] dialogs;

	[Serializable]
	public struct DialogCondition
	{
		public DataCondevMajor condev;
		[Localization(TiniesLanguages.SheetIdentity.chara)]
		public string dialUID;
	}
	[SerializeField] string nextDialog = null;

	protected override void PrewarmInteractivityCheck() { base.PrewarmInteractivityCheck(); nextDialog=getDialogToSay(); }


	protected override bool EvalMustExpress() {
		if (!TiniesDialogMgr.Instance.isDialogPlayed(nextDialog)) { return (true); }
		return base.EvalMustExpress(); 
	}

	protected override void evalInterruptions()
	{
		base.evalInterruptions();
		// Uids starting with "!" come from getDialogToSay's fallbacks and block the activity.
		pileInterruption(nextDialog, nextDialog.StartsWith(exclamation));
	}

	protected override IEnumerator ExecBuildingActivity()
	{
		yield return (ExecDialog(nextDialog));
	}

	const string exclamation = "!";
	string getDialogToSay()
    {
		// A satisfied first entry is returned at once; otherwise the first entry with a null or
		// unsatisfied condition is chosen, and "!end" is returned when all are satisfied.
		if (dialogs.Length == 0) { return ("!missing-inte"); }
		if(dialogs[0].condev!=null && dialogs[0].condev.IsSatisfied) 
		{
			return (dialogs[0].dialUID);
		}
		for (int i = 0; i < dialogs.Length; i++)
        {
			if (dialogs[i].condev == null || !dialogs[i].condev.IsSatisfied)
            {
				return (dialogs[i].dialUID);
            }
        }
		return ("!end");
    }

	public override string stringify()
	{
		return (base.stringify() + "\ndialog?" + nextDialog);
	}


}
