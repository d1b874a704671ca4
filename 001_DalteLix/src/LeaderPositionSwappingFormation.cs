/*
 * Makes the previous and new leader trade places and facing directions when leadership switches.
 * The new leader then stands where the old one did.
 */
using UnityEngine;

public class LeaderPositionSwappingFormation : Formation {

	public override void OnLeaderSwitched(CircusMember previousLeader, CircusMember newLeader) {
		base.OnLeaderSwitched(previousLeader, newLeader);
		Swap(previousLeader, newLeader);
	}

	private void Swap(CircusMember memberA, CircusMember memberB) {
		SwapPositionsOf(memberA, memberB);
		SwapOrientationsOf(memberA, memberB);
	}

	private void SwapPositionsOf(CircusMember memberA, CircusMember memberB) {
		// A's position is kept before it is overwritten, so B can receive it.
		Vector3 memberAPos = memberA.brain.transform.position;
		memberA.brain.position = memberB.brain.transform.position;
		memberB.brain.position = memberAPos;
	}

	private void SwapOrientationsOf(CircusMember memberA, CircusMember memberB) {
		// Same save-then-overwrite order as the position swap.
		bool isMemberAFlipped = IsFlipped(memberA);
		Flip(memberA, IsFlipped(memberB));
		Flip(memberB, isMemberAFlipped);
	}

	private bool IsFlipped(CircusMember member) {
		// A facing direction of -1 counts as flipped.
		return member.brain.GetConcreteCapacityOfType<KappaVisualInfo>().GetFacingDirection() == -1;
	}

	private void Flip(CircusMember member, bool value) {
		member.brain.Appearance.FlipVisual(value);
	}
}
