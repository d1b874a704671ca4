using System;
using DalteLix.Tico;
using UnityEngine;

/// <summary>
/// Links or unlinks the selected tiny as landlord of its building.
/// </summary>
[Serializable]
public class TicoutSetLandlordLinkage : Ticout
{
	public BrainSelector brain;
	public bool link;
	public bool moveToBidonville;

	public override void Execute(System.Action onDone)
	{
		BrainCritterTiny brainTiny = brain.Get() as BrainCritterTiny;
		// A selector that does not resolve to a BrainCritterTiny ends the step; otherwise its signature is read next.
		Debug.Log("\t\t<b>ticout.landlord.linkage</b>\t: "+brainTiny, brainTiny);
		if (brainTiny == null)
		{
			onDone?.Invoke();
			return;
		}

		OisterBuilding building = TiniesStatics.fetch_buildingOfLord(brainTiny.signature);

		// A tiny that owns no building is skipped; moveToBidonville applies only when unlinking.
		if(building != null)
		{
			if (link) building.activity?.linkLandlord();
			else building.activity?.loseLandlord(moveToBidonville);
		}

		onDone?.Invoke();
	}
}
