/*
 * Moves the selected brain to a building's crawler pivot, shifted by offset, through spawnAt.
 */
using DalteLix.Tico;
using DalteLix.Singleton;
using UnityEngine;

[System.Serializable]
public class TicoutSpawnObjectAtBuilding : Ticout
{
	public BrainSelector brainTarget;
	public SignatureBuilding buildingTarget;
	public Vector2 offset = Vector2.zero;

	public override void Execute(System.Action onDone)
	{
		BrainBase brainTrue = brainTarget.Get();
		OisterBuilding buildingTrue = OisterBuilding.getBuilding(buildingTarget);

		// Both the brain selector and the building signature must resolve. If either fails, a
		// warning is logged and the step completes without moving anything.
		if(brainTrue == null || buildingTrue == null)
		{
			Debug.LogWarning("no brain or building to align brain to ?");
			onDone?.Invoke();
			return;
		}
		brainTrue.spawnAt(buildingTrue.getCrawlerPivot(),offset);
		onDone?.Invoke();
	}
}
