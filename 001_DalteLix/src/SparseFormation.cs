/*
 * Scatters followers around a leader that has stopped. On enter, and whenever a member joins, it
 * asks for one navigable spot per follower near the leader and jitters each spot sideways. A
 * pooled Transform is placed at each spot and handed to a follower as its follow target. On exit
 * the targets are returned to the pool. The formation reverts to DefaultFormation once the leader
 * moves more than 3 units from where it stood on enter. Rope, zipline and fluid-depth states
 * switch formation as in FollowFormation.
 */
using System.Collections.Generic;
using UnityEngine;

public class SparseFormation : AutoStatesAllocationFormation {

	private List<Vector2> positions;
	private List<Transform> targets;
	private Vector2 leaderInitialPos;
	private float MAX_DISTANCE_BEFORE_FORMATION_SWITCH = 3.0f;

	public SparseFormation() {
		targets = new List<Transform>();
	}

	protected override bool ForceStatesAllocationAfterMemberRemoval() {
		return true;
	}

	public override void OnEnter() {
		// Position and spots are set before base.OnEnter, because follower allocation reads
		// positions.
		leaderInitialPos = circus.GetLeader().transform.position;
		UpdatePositions();
		base.OnEnter();
	}

	public override void OnExit() {
		base.OnExit();
		positions = null;
		targets.ForEach(target => TransformDispenser.instance.Recycle(target));
		targets.Clear();
	}

	public override void OnMemberAdded(CircusMember member) {
		UpdatePositions();
		base.OnMemberAdded(member);
	}

	private void UpdatePositions() {
		if (circus.members.Count == 0) {
			return;
		}

		// One spot per non-leader: 4 members ask for 3 spots, at most 4.6 away on x and at least
		// 1.6 from the leader.
		positions = Position.FindNavigablePositionsNearBy(circus.GetLeader().transform, circus.members.Count - 1, xMaxDistance: 4.6f, xMinDistanceFromTarget: 1.6f);

		for (int i = 0; i < positions.Count; i++) {
			// Jitter is on x only, up to 0.4 either way.
			positions[i] = positions[i] + Vector2.right * Random.Range(-0.4f, 0.4f);
		}
	}

	protected override void AllocateLeaderStateTo(CircusMember leader) {
		if (!leader.controller.IsAtState<MastaLocked>()) {
			leader.controller.SetState<MastaDefaultInput>();
		}
	}

	protected override void AllocateFollowerStateTo(CircusMember follower) {
		// Members index 2 takes positions[1]; a follower whose index has no spot gets no new
		// state.
		int indexOfPositionInDesiredFormation = circus.members.IndexOf(follower) - 1;

		if (indexOfPositionInDesiredFormation < positions.Count) {
			// A fresh pooled Transform is taken on every allocation, and all of them are recycled
			// in OnExit.
			Transform followTarget = TransformDispenser.instance.Get();
			targets.Add(followTarget);
			followTarget.position = positions[indexOfPositionInDesiredFormation];

			MastaEnhancedFollowTargetAI followTargetState = follower.controller.GetStateOfType<MastaEnhancedFollowTargetAI>();
			followTargetState.target = followTarget;
			followTargetState.maxMotion = 1;
			followTargetState.distanceFromWhichToRun = 1.5f;
			followTargetState.distanceFromTargetToReach = 0.3f;
			followTargetState.targetKnownPath = circus.GetLeader().brain.GetConcreteCapacityOfType<KappaPathInfo>().GetRealtimePath();
			follower.controller.SetState(followTargetState);
		}
	}

	public override void FixedUpdateFormation() {
		base.FixedUpdateFormation();
		// Strictly greater, so the leader can move exactly 3 units and stay sparse.
		if (GetDistanceFromInitialPosition() > MAX_DISTANCE_BEFORE_FORMATION_SWITCH) {
			circus.SetFormation<DefaultFormation>();
		}
	}

	private float GetDistanceFromInitialPosition() {
		return Vector2.Distance(leaderInitialPos, circus.GetLeader().transform.position);
	}

	protected override void OnLeaderControllerStateSwitchedTo(System.Type newType) {
		base.OnLeaderControllerStateSwitchedTo(newType);

		if (newType == typeof(MastaOnRopeInput) || newType == typeof(MastaOnZipline)) {
			circus.SetFormation<BallFormation>();
		} else if (newType == typeof(MastaInTheFluidDepthsInput)) {
			circus.SetFormation<WaterSnakeFormation>();
		}
	}
}
