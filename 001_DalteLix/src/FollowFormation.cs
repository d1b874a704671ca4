/*
 * Base for formations where followers chase the leader along the leader's realtime path, with
 * subclasses tuning each follower through Configure. Each fixed update does two checks. First, it
 * switches to SparseFormation once the leader has stayed grounded, still and off any ladder for
 * 0.1 s, provided more than one member remains. Second, while the leader holds its midair umbrella
 * with no ground within 5 units, it switches to RopeFormation or BallFormation. Leader state
 * changes to rope, zipline or fluid depths also hand the group to another formation.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public abstract class FollowFormation : AutoStatesAllocationFormation {

	/// <summary>
	/// Holds the fixed-step seconds the leader has stayed still without a break; reset on enter and
	/// on any step where the leader is not immobile.
	/// </summary>
	private float timer = 0;
	private const float TIME_BEFORE_SPARSE = 0.1f;

	public override void OnEnter() {
		timer = 0;
		base.OnEnter();
	}

	protected override bool ForceStatesAllocationAfterMemberRemoval() {
		return true;
	}

	protected override void AllocateLeaderStateTo(CircusMember leader) {
		// A locked leader keeps its lock; any other leader gets the default input state.
		if (!leader.controller.IsAtState<MastaLocked>()) {
			leader.controller.SetState<MastaDefaultInput>();
		}
	}

	protected override void AllocateFollowerStateTo(CircusMember follower) {
		MastaEnhancedFollowTargetAI followTargetAI = follower.controller.GetStateOfType<MastaEnhancedFollowTargetAI>();
		DataFormations dataFormationFromBalancing = follower.brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataFormations>();
		KappaPathInfo leaderPathInfo = circus.GetLeader().brain.GetConcreteCapacityOfType<KappaPathInfo>();

		// Run and reach distances come from the follower's own balancing data, while the path
		// comes from the leader.
		followTargetAI.maxMotion = 1f;
		followTargetAI.distanceFromWhichToRun = dataFormationFromBalancing.distanceFromWhichToRun;
		followTargetAI.distanceFromTargetToReach = dataFormationFromBalancing.distanceFromTargetToReach;
		followTargetAI.targetKnownPath = leaderPathInfo.GetRealtimePath();

		// Called after the shared values are set, so a subclass can override any of them or add a
		// target.
		Configure(follower, followTargetAI);

		// The teleport routine gets the same leader path as the follow state.
		TeleportToScreenBorderRoutine teleportToScreenBorder = new TeleportToScreenBorderRoutine
		{
			targetPath = leaderPathInfo.GetRealtimePath(),
		};

		follower.controller.SetState(followTargetAI);
		follower.controller.SetMetaRoutine(teleportToScreenBorder);
	}

	protected override void OnLeaderControllerStateSwitchedTo(System.Type newType) {
		base.OnLeaderControllerStateSwitchedTo(newType);

		if (newType == typeof(MastaOnRopeInput) || newType == typeof(MastaOnZipline)) {
			circus.SetFormation<BallFormation>();
		} else if (newType == typeof(MastaInTheFluidDepthsInput)) {
			circus.SetFormation<WaterSnakeFormation>();
		}
	}

	public override void FixedUpdateFormation() {
		base.FixedUpdateFormation();
		HandleSparseFormationTransition();
		HandleUmbrellaTransition();
	}

	private void HandleSparseFormationTransition() {
		if (TransitToSparseFormationWhenImmobile() && LeaderIsImmobile()) {
			timer += Time.fixedDeltaTime;
			// With a 0.02 s fixed step this takes about five consecutive immobile steps; a lone
			// leader never goes sparse.
			if (timer >= TIME_BEFORE_SPARSE && circus.members.Count > 1) {
				circus.SetFormation<SparseFormation>();
			}
		} else {
			timer = 0;
		}
	}

	protected virtual bool TransitToSparseFormationWhenImmobile() {
		return true;
	}

	private bool LeaderIsImmobile() {
		KappaCollisionInfo leaderCollisionInfo = circus.GetLeader().brain.GetConcreteCapacityOfType<KappaCollisionInfo>();
		KappaToClimb leaderKappaClimb = circus.GetLeader().brain.GetConcreteCapacityOfType<KappaToClimb>();

		// Horizontal velocity must be exactly zero. A missing climb capacity counts as not on a
		// ladder, and missing collision info counts as not immobile.
		return leaderCollisionInfo != null && leaderCollisionInfo.IsGrounded() && leaderCollisionInfo.GetCurrentVelocity().x == 0
			   && leaderKappaClimb?.HasGrabbedLadder() != true;
	}

	private void HandleUmbrellaTransition() {
		CircusMember leader = circus.GetLeader();
		if (!leader.controller.IsAtState<MastaOnMidairUmbrellaInput>()) {
			return;
		}

		// Only leaves when no ground is found within 5 units; airflow type 1 picks the rope,
		// anything else the ball.
		if (!IsCloseToGround(leader.brain)) {
			if (UsesAirFlowV2(leader.brain)) {
				circus.SetFormation<RopeFormation>();
			} else {
				circus.SetFormation<BallFormation>();
			}
		}
	}

	private bool IsCloseToGround(BrainBase brain) {
		return brain.GetConcreteCapacityOfType<KappaCollisionInfo>().IsThereGroundAt(distance:5);
	}

	private bool UsesAirFlowV2(BrainBase brain) {
		// A brain without the umbrella capacity reads as false.
		return brain.GetCapacityOfType<KappaToUseUmbrella2>()?.IsInAirFlowOfType(1) ?? false;
	}

	protected abstract void Configure(CircusMember follower, MastaEnhancedFollowTargetAI state);

}
