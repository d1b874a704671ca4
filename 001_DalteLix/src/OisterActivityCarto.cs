/*
 * Cartographer building: once placed with a save present it unlocks the map, it asks for attention
 * when the global cartographer has pending content, and its activity resolves new discoveries,
 * showing a map reveal with a sound when the resolve reports any.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class OisterActivityCarto : OisterActivityBuilding
{
    public override void onBuildingPlaced()
    {
        base.onBuildingPlaced();
		if (SaveMgr.HasSave)
		{
			SaveViewEvents.doUnlockMap();
		}
	}

	protected override bool EvalMustExpress()
	{
		if (SaveMgr.HasSave)
		{
			if (GlobalCartographer.Instance.hasSomethingForCarto()) { return (true); }
		}
		return base.EvalMustExpress();
	}

	protected override IEnumerator ExecBuildingActivity()
	{
		// Waits one frame before resolving discoveries.
		yield return (null);

		if (GlobalCartographer.Instance.CartoSolveNewDiscoveries())
		{
			CommonUiMgr.instance.discoveryFeedback.callMapReveal(true, false);
			FmodWrapper.Wrapper.playGlobalEmitter("map_reveal");
		}

	}

	public override string stringify()
	{
		var str = base.stringify();

		if (SaveMgr.HasSave)
		{
			str += stringifyFormatStatus(GlobalCartographer.Instance.hasSomethingForCarto(), "+carto.content");
			str += "\ncartographer?" + GlobalCartographer.Instance;

		}

		return (str);
	}
}
