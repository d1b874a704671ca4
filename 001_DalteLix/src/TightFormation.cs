/*
 * A follow formation where followers snap to per-slot transforms supplied by the leader and copy
 * the leader's appearance. It never switches to sparse. On exit every member's rigidbody body type
 * is reactivated and the member is unparented. A ladder sends the group one after the other, and
 * sprinting re-applies the leader state.
 */
using UnityEngine;

public class TightFormation : FollowFormation {
	protected override void AllocateFollowerStateTo(CircusMember follower) {
		MastaTransitToSynchronizedSnapAI state = follower.controller.GetStateOfType<MastaTransitToSynchronizedSnapAI>();
		// The slot is the members index minus one; with no positions capacity or no slot the
		// leader's own transform is the target.
		state.target = GetTargetFor(follower) ?? circus.GetLeader().transform;
		state.targetAppearance = circus.GetLeader().brain.Appearance;
		follower.controller.SetState(state);
	}

	private Transform GetTargetFor(CircusMember follower) {
		return circus.GetLeader().brain.GetConcreteCapacityOfType<KappaTightFormationPositionsInfo>()?.GetTransformAt(circus.members.IndexOf(follower) - 1);
	}

	/// <summary>
	/// Not reached from this class, since its AllocateFollowerStateTo does not call the base
	/// version that invokes Configure.
	/// </summary>
	protected override void Configure(CircusMember follower, MastaEnhancedFollowTargetAI state) {
		// Nothing specific here
	}

	protected override bool TransitToSparseFormationWhenImmobile() {
		return false;
	}

	public override void OnExit() {
		base.OnExit();
		foreach (CircusMember member in circus.members) {
			member.brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>().SetBodyTypeActive(true);
			member.transform.SetParent(null);
		}
	}

	protected override void OnLeaderControllerStateSwitchedTo(System.Type newType) {
		base.OnLeaderControllerStateSwitchedTo(newType);

		if (newType == typeof(MastaOnLadderInput)) {
			circus.SetFormation<OneAfterTheOtherFormation>();
		} else if (newType == typeof(MastaOnGroundSprintInput)) {
			// A leader that is not locked goes back to the default input state.
			AllocateLeaderStateTo(circus.GetLeader());
		}
	}
}
