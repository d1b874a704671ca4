/// <summary>
/// Hangs the followers from the leader like a rope. Each follower targets the leader's KappaToHang
/// and gets its index from a by-distance ordering that is taken once on enter. Two sub-formations
/// react to leader changes: one swaps positions, the other falls back to DefaultFormation. The rope
/// returns to DefaultFormation when the leader leaves its midair umbrella state, and to
/// BallFormation while the leader is in airflow type 0.
/// </summary>
public class RopeFormation : AutoStatesAllocationFormation {
	private CircusMember[] membersByDistanceFromLeader;

	public RopeFormation() {
		AddSubFormation(new LeaderPositionSwappingFormation());
		AddSubFormation(new UniqueLeaderFormation());
	}

	public override void OnEnter() {
		// Filled before base.OnEnter, because AllocateFollowerStateTo reads this array.
		membersByDistanceFromLeader = circus.GetMembersSortedByDistanceFromLeader();
		base.OnEnter();
	}

	protected override void AllocateLeaderStateTo(CircusMember leader) {
		// Leader is already in the right state.
	}

	protected override void AllocateFollowerStateTo(CircusMember follower) {
		MastaTransitToHangAI transitToHangState = follower.controller.GetStateOfType<MastaTransitToHangAI>();
		transitToHangState.targetKappaToHang = circus.GetLeader().brain.GetConcreteCapacityOfType<KappaToHang>();
		// Array.IndexOf gives -1 for a member that was not in the snapshot taken on enter.
		transitToHangState.indexInTheRope = System.Array.IndexOf(membersByDistanceFromLeader, follower);

		follower.controller.SetState(transitToHangState);
	}

	protected override void OnLeaderControllerStateSwitchedFrom(System.Type previousType) {
		if (previousType == typeof(MastaOnMidairUmbrellaInput)) {
			circus.SetFormation<DefaultFormation>();
		}
	}

	public override void FixedUpdateFormation() {
		base.FixedUpdateFormation();
		if (UsesAirFlowV1(circus.GetLeader().brain)) {
			circus.SetFormation<BallFormation>();
		}
	}

	private bool UsesAirFlowV1(BrainBase brain) {
		// A brain without the umbrella capacity reads as false.
		return brain.GetConcreteCapacityOfType<KappaToUseUmbrella2>()?.IsInAirFlowOfType(0) ?? false;
	}
}
