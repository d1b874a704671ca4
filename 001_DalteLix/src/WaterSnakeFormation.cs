/*
 * Forms an underwater chain where each follower chases the member in front of it, aiming at that
 * member's visual center. The leader's state is left as is. The group returns to DefaultFormation
 * on any leader switch, and when the leader reaches default, midair or fluid-surface input.
 */
using UnityEngine;

public class WaterSnakeFormation : AutoStatesAllocationFormation {
	public WaterSnakeFormation() {
		AddSubFormation(new UniqueLeaderFormation());
	}

	protected override bool ForceStatesAllocationAfterMemberRemoval() {
		return true;
	}

	protected override void AllocateLeaderStateTo(CircusMember leader) {
	}

	protected override void AllocateFollowerStateTo(CircusMember follower) {
		var followUnderwaterState = follower.controller.GetStateOfType<MastaFollowTargetUnderwaterAI>();
		var memberInFront = circus.GetTheOneInFrontOf(follower);
		followUnderwaterState.target = memberInFront.transform;
		// The offset is taken from the member in front, not from the follower.
		followUnderwaterState.relativeToTargetPos = memberInFront.brain.GetConcreteCapacityOfType<KappaVisualInfo>().center;
		follower.controller.SetState(followUnderwaterState);
	}

	public override void OnLeaderSwitched(CircusMember previousLeader, CircusMember newLeader) {
		base.OnLeaderSwitched(previousLeader, newLeader);
		circus.SetFormation<DefaultFormation>();
	}

	protected override void OnLeaderControllerStateSwitchedTo(System.Type newType) {
		if (
			newType == typeof(MastaDefaultInput)
			|| newType == typeof(MastaOnMidairInput)
			|| newType == typeof(MastaOnFluidSurfaceInput)
			) {
			circus.SetFormation<DefaultFormation>();
		}
	}
}
