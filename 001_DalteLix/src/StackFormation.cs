/// <summary>
/// Stacks the group on the leader: the leader takes the on-top-of-stack input and each follower
/// heads for the leader's KappaToStack. A leader state change back to ladder or default input
/// returns to a new DefaultFormation. A change to rope or midair umbrella input moves to a new
/// BallFormation.
/// </summary>
public class StackFormation : AutoStatesAllocationFormation {

	protected override void AllocateLeaderStateTo(CircusMember leader) {
		leader.controller.SetState<MastaOnTopOfStackInput>();
	}

	protected override void AllocateFollowerStateTo(CircusMember follower) {
		MastaTransitToStackAI transitToStackState = follower.controller.GetStateOfType<MastaTransitToStackAI>();
		transitToStackState.targetKappaToStack = GetKappaToStackOf(circus.GetLeader());

		follower.controller.SetState(transitToStackState);
	}

	private KappaToStack GetKappaToStackOf(CircusMember member) {
		return member.brain.GetConcreteCapacityOfType<KappaToStack>();
	}

	protected override void OnLeaderControllerStateSwitchedTo(System.Type newType) {
		base.OnLeaderControllerStateSwitchedTo(newType);

		if (newType == typeof(MastaOnLadderInput)) {
			circus.SetFormation(new DefaultFormation());
		} else if (newType == typeof(MastaOnRopeInput) || newType == typeof(MastaOnMidairUmbrellaInput)) {
			circus.SetFormation(new BallFormation());
		} else if (newType == typeof(MastaDefaultInput)) {
			circus.SetFormation(new DefaultFormation());
		}
	}

}
