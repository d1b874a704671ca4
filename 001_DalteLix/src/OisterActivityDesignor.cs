/*
 * Ornament building: it asks for attention when village ornaments have pending work, stays
 * interrupted until village mood is unlocked, and unlocks that feature when the first dialog ends.
 * Its activity adds the unlocked ornament set to the Encyclopedia, shows unlock feedback and marks
 * the save dirty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class OisterActivityDesignor : OisterActivityBuilding
{
	[SerializeField] TicoutCallHintCardboard ticoutCallHint = null;
	protected override bool EvalMustExpress()
	{
		if (SaveMgr.HasSave)
		{
			if (GlobalVillageFeatures.Instance.ornements.hasSomethingToDo()) { return (true); }
		}
		return base.EvalMustExpress();
	}

	protected override void evalInterruptions()
	{
		base.evalInterruptions();
		// Piles the mood interruption, named after the feature, as long as the mood feature is
		// locked.
		if (SaveViewEvents.IsMoodUnlocked == false)
		{
			pileInterruption(GameplayFeatureVillage.villageMood.ToString(), true);
		}
	}

	/// <summary>
	/// Reached from ActivityEnded after the first-meeting dialog; it unlocks village mood, logs the
	/// flow, runs the hint and plays a jingle.
	/// </summary>
	protected override void onFeatureUnlocked()
	{
		base.onFeatureUnlocked();
		GlobalVillageFeatures.Instance.featsVillage.unlock(GameplayFeatureVillage.villageMood);
		Terbosity.flow("feature.unlock", "village.feature:" + GameplayFeatureVillage.villageMood);
		ticoutCallHint.Execute();

		FmodWrapper.sfx_jingles_village_feature();
	}

	protected override IEnumerator ExecBuildingActivity()
	{
		yield return (null);

		// Both checks must pass; unlockPrimed runs only when there is something to do.
		if(GlobalVillageFeatures.Instance.ornements.hasSomethingToDo() && (GlobalVillageFeatures.Instance.ornements.unlockPrimed()))
        {
			injectNewOrnements();

			yield return (null);
			// unlock it
			CommonUiMgr.instance.discoveryFeedback.callUnlockOrnament();
			yield return (null);

			// Marks the save dirty under the ornaments key after the feedback frames.
			SaveMgr.SaveActive.setDirty("ornements.unlocked");
		}

	}

	void injectNewOrnements() 
	{
		// village.encyclopedia add independant ornements axial garland-00 mobile-00 lamp-00

		var ornSav = GlobalVillageFeatures.Instance.ornements.getUnlocked();
		var orns = Enum.GetValues(typeof(VillageOrnement));
		// Skips the first and last enum values; each remaining value set in the unlocked flags
		// adds three items named from i-1, so i=1 gives garland-00, mobile-00 and lamp-00.
		for (int i =1;i< (orns.Length-1);i++)
        {
			if ((ornSav & ((VillageOrnement)orns.GetValue(i)))!=0)
            {
				// One identity is reused: only the sub value changes between the three adds.
				var tidy = new TinyIdentity
				{
					meta = MetaType.ornament,
					sub = $"garland-{(i-1):00}",
				};
				Encyclopedia.Instance.AddItemByIdendity(tidy);

				tidy.sub = $"mobile-{(i - 1):00}";
				Encyclopedia.Instance.AddItemByIdendity(tidy);

				tidy.sub = $"lamp-{(i - 1):00}";
				Encyclopedia.Instance.AddItemByIdendity(tidy);
			}
        }




	}

	public override string stringify()
	{
		var str = base.stringify();

		if (SaveMgr.HasSave)
		{
			str += stringifyFormatStatus(GlobalVillageFeatures.Instance.ornements.hasSomethingToDo(), "save.ornements: primed for unlock");
			str += "\nsave.ornements:" + GlobalVillageFeatures.Instance.ornements.stringify();

		}

		return (str);
	}


}
