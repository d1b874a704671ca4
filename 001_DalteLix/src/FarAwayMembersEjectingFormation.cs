/*
 * Ejects every non-leader member that is at or beyond a set distance from the leader. The distance
 * comes from the leader's balancing data. It is read on enter and read again from the new leader
 * on each leader switch. Each update then checks every non-leader member, but only when the group
 * has more than one member.
 */
using System;

using DalteLix.Singleton;

using UnityEngine;

public class FarAwayMembersEjectingFormation : Formation {
	private float maxDistanceFromLeader;

	public override void OnEnter() {
		base.OnEnter();
		SetMaxDistanceUsing(circus.GetLeader());
	}

	public override void OnLeaderSwitched(CircusMember previousLeader, CircusMember newLeader) {
		base.OnLeaderSwitched(previousLeader, newLeader);
		SetMaxDistanceUsing(newLeader);
	}

	private void SetMaxDistanceUsing(CircusMember leader) {
		maxDistanceFromLeader = leader.brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataFormations>().maxDistanceFromLeader;
	}

	public override void UpdateFormation(float dt) {
		base.UpdateFormation(dt);
		if (circus.members.Count <= 1) {
			return;
		}

		MakeTooFarAwayMembersQuitGroup(maxDistanceFromLeader);
	}

	private void MakeTooFarAwayMembersQuitGroup(float maxDistance) {
		// Walks from the end so that indices not yet visited stay valid if a member leaves the
		// list during the loop; the count check stops the walk once the list is empty.
		for (int i = circus.members.Count - 1; i >= 0; i--) {
			if (circus.members.Count ==0) {
				break;
			}
			if (!circus.LeaderIs(circus.members[i])) {
				QuitGroupIfTooFarFromLeader(circus.members[i], maxDistance);
			}
		}
	}

	private void QuitGroupIfTooFarFromLeader(CircusMember member, float maxDistance) {
		// Uses >=, so a member exactly at the limit also quits.
		if (Vector2.Distance(member.transform.position, circus.GetLeader().transform.position) >= maxDistance) {
			member.circusProxy.Quit();
		}
	}
}
