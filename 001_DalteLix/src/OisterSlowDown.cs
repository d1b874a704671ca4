/*
 * Slows swimming and weakens jumps for brains inside. Targets need a swim capacity, and ActOn
 * applies slowSwimSpeedFactor. Entry scales jump strength and caps the jump count, and leaving
 * restores a factor of 1 and the default jump count.
 */
using DalteLix.Chronos;
using UnityEngine;

public class OisterSlowDown : OisterActor<BrainBase>
{
	public float slowSwimSpeedFactor;
	[Range(0, 1)]public float swimJumpStrenghtFactor;
	public int limitSwimJump;

	protected override void OnTargetAdded(BrainBase brain)
	{
		base.OnTargetAdded(brain);

		KappaToJump kappaJump = brain.GetConcreteCapacityOfType<KappaToJump>();
		kappaJump?.SetJumpStrengthFactor(swimJumpStrenghtFactor);
		// Brains without a jump capacity skip the jump cap but still get the swim slowdown.
		if (kappaJump == null) return;
		kappaJump.SetMaxJumps(limitSwimJump);
	}

	protected override void OnTargetRemoved(BrainBase brain)
	{
		base.OnTargetRemoved(brain);
		ResetBrain(brain);
	}

	void ResetBrain(BrainBase brain)
	{
		brain.GetConcreteCapacityOfType<KappaToSwim>()
			.SetSpeedFactor(1f);
		KappaToJump kappaJump = brain.GetConcreteCapacityOfType<KappaToJump>();
		kappaJump?.SetJumpStrengthFactor(1f);
		if (kappaJump == null) return;
		kappaJump.ResetMaxJumps();
	}

	protected override void ActOn(BrainBase brain)
	{
		brain.GetConcreteCapacityOfType<KappaToSwim>()
			.SetSpeedFactor(slowSwimSpeedFactor);
	}

	protected override bool CanActOn(BrainBase brain)
	{
		return brain.GetConcreteCapacityOfType<KappaToSwim>() != null;
	}
}
