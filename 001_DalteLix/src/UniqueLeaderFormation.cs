/*
 * Sub-formation that sends the group back to DefaultFormation whenever the leader is removed or
 * replaced.
 */
using Cysharp.Threading.Tasks;

public class UniqueLeaderFormation : Formation {
	public override void OnMemberRemoved(CircusMember member, bool wasLeader) {
		base.OnMemberRemoved(member, wasLeader);

		if (wasLeader) {
			SetDefaultFormationAtTheEndOfTheFrame().Forget();
		}
	}

	public override void OnLeaderSwitched(CircusMember previousLeader, CircusMember newLeader) {
		base.OnLeaderSwitched(previousLeader, newLeader);
		SetDefaultFormationAtTheEndOfTheFrame().Forget();
	}

	private async UniTaskVoid SetDefaultFormationAtTheEndOfTheFrame() {
		// The switch waits for this frame's PostLateUpdate so it does not happen inside the
		// callback that triggered it.
		await UniTask.Yield(PlayerLoopTiming.PostLateUpdate);
		circus.SetFormation<DefaultFormation>();
	}
}
