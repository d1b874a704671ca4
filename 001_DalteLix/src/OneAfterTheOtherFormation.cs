/*
 * A follow formation where each follower chases the member directly in front of it. It returns to
 * AllBehindTheLeaderFormation when the leader leaves its ladder state.
 */
using UnityEngine;

public class OneAfterTheOtherFormation : FollowFormation {
	protected override void Configure(CircusMember follower, MastaEnhancedFollowTargetAI state) {
		state.target = GetTargetOf(follower);
	}

	private Transform GetTargetOf(CircusMember follower) {
		return circus.GetTheOneInFrontOf(follower).transform;
	}

	protected override void OnLeaderControllerStateSwitchedFrom(System.Type previousType) {
		base.OnLeaderControllerStateSwitchedFrom(previousType);

		if (previousType == typeof(MastaOnLadderInput)) {
			circus.SetFormation<AllBehindTheLeaderFormation>();
		}
	}
}
