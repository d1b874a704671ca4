/*
 * Airflow variant of type 1. Only brains with the second umbrella capacity are pushed. Other
 * brains have their umbrella blown inside out on entry and restored on exit.
 */
using fwp.industries.facebook;
using UnityEngine;

public class OisterAirflow2 : OisterAirflow
{
	protected override int GetAirFlowType()
	{
		return 1;
	}

	protected override void OnTargetAdded(BrainBase brain)
	{
		base.OnTargetAdded(brain);

		if (!(brain.HasCapacityOfType<KappaToUseUmbrella2>()))
			brain.GetCapacityOfType<KappaToUseUmbrella>().BlewUmbrellaInsideOut();
	}

	protected override void OnTargetRemoved(BrainBase brain)
	{
		base.OnTargetRemoved(brain);
		if (!(brain.HasCapacityOfType<KappaToUseUmbrella2>()))
			brain.GetCapacityOfType<KappaToUseUmbrella>().MakeUmbrellaGoBackToNormal();
	}

	protected override void ActOn(BrainBase brain)
	{
		// Brains without it stay tracked but get no force and no ramp.
		if (!(brain.HasCapacityOfType<KappaToUseUmbrella2>()))
			return;

		base.ActOn(brain);
	}
}
