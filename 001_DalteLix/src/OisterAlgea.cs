/*
 * Slows diving brains caught in algae. On entry it disables dash, overrides drag and records which
 * side of the box centre the brain is on. Each tick the dive strength factor decays towards 0.
 * Once the brain is slow enough to count as entangled, it is pushed out sideways and forgotten,
 * which restores strength, dash and drag.
 */
using System.Collections.Generic;
using UnityEngine;

public class OisterAlgea : OisterActor<BrainBase>
{
	[SerializeField, Min(0)] private float strengthLostTime = 1;
	/// <summary>
	/// The rate at which the strength factor is lost per second. At 1, a factor of 1 reaches 0
	/// after 1 s.
	/// </summary>
	[SerializeField, Eval(nameof(strengthLostTime), "1/{}")] private float strengthLostSpeed = 1;
	[SerializeField] private float drag = 4;
	[SerializeField] private float drag2 = 4;
	[SerializeField] private float expulsionStrength = 80;
	Dictionary<BrainBase, bool> brainInfos;


    protected override void build()
    {
        base.build();
        brainInfos = new();
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        brainInfos.Clear();
    }

	protected override bool CanActOn(BrainBase brain)
	{
		return brain.HasCapacityOfType<KappaToDive>();
	}

	protected override void OnTargetAdded(BrainBase brain)
	{
		base.OnTargetAdded(brain);
		// True when the brain's x is less than the box centre. Expulse then pushes it left, back
		// out on the side it came in.
		bool isOnTheRight_onAlgea = Bbox.center.x - brain.position.x > 0;
		brainInfos.Add(brain, isOnTheRight_onAlgea);

		KappaToDive kappa = GetKappaToDiveOf(brain);
		kappa.SetDashActive(false);
		// KappaToDive2 gets its own drag value.
		kappa.OverrideDrag(kappa is KappaToDive2 ? drag2 : drag);
	}

	protected override void OnTargetRemoved(BrainBase brain)
	{
		base.OnTargetRemoved(brain);
		
		KappaToDive kappa = GetKappaToDiveOf(brain);
		kappa.SetStrengthFactor(1);
		kappa.SetDashActive(true);
		kappa.ResetDrag();
		
		brainInfos.Remove(brain);
	}

	protected override void ActOn(BrainBase brain)
	{
		if (IsEntangled(brain))
		{
			Expulse(brain);
			// Forget triggers OnTargetRemoved, which sets the strength factor back to 1,
			// re-enables dash, resets drag and drops the side entry.
			Forget(brain);
			return;
		}
		
		DecreaseStrengthOf(brain);
	}


	bool IsEntangled(BrainBase brain)
	{
		// sqrMagnitude below 0.7 means a speed below about 0.84 units per second.
		return brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>().GetVelocity().sqrMagnitude < 0.7f;
	}

	void Expulse(BrainBase brain)
	{
		// If no side was recorded, the side is computed from the current position.
		if (!brainInfos.TryGetValue(brain, out var isOnTheRight))
			isOnTheRight = Bbox.center.x - brain.position.x > 0;

		var direction = isOnTheRight ? Vector2.left : Vector2.right;
		brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>().AddImpulse(direction * expulsionStrength);
	}

	void DecreaseStrengthOf(BrainBase brain)
	{
		var kappa = GetKappaToDiveOf(brain);
		// Moves the factor towards 0 by strengthLostSpeed × fixedDeltaTime. For example, 1 × 0.02
		// takes 0.02 off each tick.
		kappa.SetStrengthFactor(Mathf.MoveTowards(kappa.GetStrengthFactor(), 0, strengthLostSpeed * Time.fixedDeltaTime));
	}

	   KappaToDive GetKappaToDiveOf(BrainBase brain)
    {
        // Tries KappaToDive first, then KappaToDive2. The result is null if the brain has neither.
        return brain.GetConcreteCapacityOfType<KappaToDive>()
            ?? brain.GetConcreteCapacityOfType<KappaToDive2>()
            ;
    }
}
