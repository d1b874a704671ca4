/*
 * Kills a brain that stays inside the box for timeBeforeDie seconds. Each brain's time lives in a
 * dictionary that starts at 0 on entry and is dropped on exit.
 */
using System.Collections.Generic;
using UnityEngine;

public class OisterDeathTimer : OisterActor<BrainBase>
{
	public float timeBeforeDie;
	private Dictionary<BrainBase, float> timers;
	
	protected override void build()
	{
		base.build();
		timers = new Dictionary<BrainBase, float>();
	}

	protected override void reactDematerialize()
	{
		base.reactDematerialize();
		timers.Clear();
	}

	protected override void OnTargetAdded(BrainBase brain)
	{
		base.OnTargetAdded(brain);
		timers.Add(brain, 0);
	}

	protected override void OnTargetRemoved(BrainBase brain)
	{
		base.OnTargetRemoved(brain);
		timers.Remove(brain);
	}

	protected override void ActOn(BrainBase brain)
	{
		// For example, with timeBeforeDie 3 and fixedDeltaTime 0.02, the kill happens around the
		// 150th tick inside. Leaving earlier discards the time.
		timers[brain] += Time.fixedDeltaTime;
		if (IsDrowned(brain))
		{
			// Forget runs before Kill, so the timer entry is gone by the time the brain dies.
			Forget(brain);
			BrainUtility.Kill(brain);
		}
	}

	bool IsDrowned(BrainBase brain) {
		return timers[brain] >= timeBeforeDie;
	}

	protected override bool CanActOn(BrainBase brain)
	{
		return true;
	}
}
