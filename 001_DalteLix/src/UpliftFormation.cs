/*
 * Makes the group carry a portable object. On enter the portable waits and takes the controllable
 * selection. The first carrierCount members walk to one handle each while the rest idle. Carriers
 * that arrive idle. When the last one arrives, after that frame's LastUpdate, the carriers keep
 * their x offsets to each other, and the portable is carried by members 0 and 1. The remaining
 * members then line up behind it. Any drop of the portable returns the group to DefaultFormation.
 * On exit the handler is detached and selection goes back to the leader. The two event structs
 * pair a brain or carried capacity with a new boolean status.
 */
using Cysharp.Threading.Tasks;

using UnityEngine;

public class UpliftFormation : Formation {

	/// <summary>
	/// Must be assigned before the formation is entered.
	/// </summary>
	public BrainPortable portable { get; set; }

	private int carrierCount;
	private int carrierInPositionCount;

	public override void OnEnter() {
		base.OnEnter();
		portable.controller.SetState<MastaWaitingToBeCarried>();
		TinySelector.instance.setControllableSelection(portable);
		// One carrier per handle, capped by group size: 2 handles and 5 members give 2 carriers
		// and 3 waiters.
		carrierCount = Mathf.Min(portable.GetConcreteCapacityOfType<KappaHandlesInfo>().HandleCount(), circus.members.Count);
		carrierInPositionCount = 0;

		MakeCarriersPositionThemself(carrierCount);
		MakeOthersWait(carrierCount);

		portable.controller.onStateChanged += OnPortableStateChanged;
	}

	private void MakeCarriersPositionThemself(int carrierCount) {
		for (int i = 0; i < carrierCount; i++) {
			Transform handle = portable.GetConcreteCapacityOfType<KappaHandlesInfo>().GetHandle(i);
			MastaGoToAI carrierGoesToHandleState = circus.members[i].controller.GetStateOfType<MastaGoToAI>();
			// Each carrier reports arrival through OnMemberReachedPosition.
			carrierGoesToHandleState.SetDestination(handle, OnMemberReachedPosition);
			circus.members[i].controller.SetState(carrierGoesToHandleState);
		}
	}

	private void MakeOthersWait(int carrierCount) {
		for (int i = carrierCount; i < circus.members.Count; i++) {
			circus.members[i].controller.SetState<MastaDummyAI>();
		}
	}

	private void OnMemberReachedPosition() {
		// With 2 carriers, the second arrival makes the count equal carrierCount and starts the
		// carry.
		carrierInPositionCount++;
		MakeCarriersInPositionWait().Forget();

		if (carrierInPositionCount == carrierCount) {
			OnEveryoneReadyToCarry().Forget();
		}
	}

	private async UniTaskVoid MakeCarriersInPositionWait() {
		// After LastUpdate, any carrier no longer in its go-to state has arrived and idles;
		// carriers still walking keep going.
		await UniTask.Yield(PlayerLoopTiming.LastUpdate);

		for (int i = 0; i < carrierCount; i++) {
			CircusMember carrier = circus.members[i];
			if (!carrier.controller.IsAtState<MastaGoToAI>()) {
				carrier.controller.SetState<MastaDummyAI>();
			}
		}
	}

	private async UniTaskVoid OnEveryoneReadyToCarry() {
		await UniTask.Yield(PlayerLoopTiming.LastUpdate);
		MakeCarriersCarry(carrierCount);
		MakeOthersFollow(carrierCount);
	}

	private void MakeCarriersCarry(int carrierCount) {
		for (int i = 0; i < carrierCount; i++) {
			CircusMember carrier = circus.members[i];
			MastaKeepRelativeXPosToTargetAI positionInGroupState = carrier.controller.GetStateOfType<MastaKeepRelativeXPosToTargetAI>();
			positionInGroupState.maxMotion = 0.5f;
			// Member 0 tracks member 1 and every other carrier tracks member 0, so this needs at
			// least two members.
			positionInGroupState.target = i == 0 ? circus.members[1].transform : circus.members[0].transform;
			carrier.controller.SetState(positionInGroupState);
		}

		MastaBeingCarriedInput beingCarriedState = portable.controller.GetStateOfType<MastaBeingCarriedInput>();
		// Member 0 always takes the right side and member 1 the left.
		beingCarriedState.rightCarrier = circus.members[0].brain;
		beingCarriedState.leftCarrier = circus.members[1].brain;
		portable.controller.SetState(beingCarriedState);
	}

	private void MakeOthersFollow(int carrierCount) {
		for (int i = carrierCount; i < circus.members.Count; i++) {
			CircusMember otherMember = circus.members[i];
			if (i == carrierCount) {
				// First follower.
				var moveHorizToPortableState = otherMember.controller.GetStateOfType<MoveHorizontallyToTargetAI>();
				moveHorizToPortableState.target = portable.transform;
				moveHorizToPortableState.maxMotion = 0.5f;
				// Stops 3 beyond the farthest handle: a handle 1.2 from center gives reach 4.2 and
				// run 6.2.
				moveHorizToPortableState.distanceFromTargetToReach = portable.GetConcreteCapacityOfType<KappaHandlesInfo>().HorizontalDistanceFromCenterOfFarthestHandle() + 3;
				moveHorizToPortableState.distanceFromWhichToRun = moveHorizToPortableState.distanceFromTargetToReach + 2;
				moveHorizToPortableState.stopEvenIfTargetStillMoving = true;
				otherMember.controller.SetState(moveHorizToPortableState);
			} else {
				var moveHorizState = otherMember.controller.GetStateOfType<MoveHorizontallyToTargetAI>();
				// Each later follower chases the member just before it, forming a chain.
				moveHorizState.target = circus.members[i - 1].transform;
				moveHorizState.maxMotion = 0.5f;
				moveHorizState.distanceFromTargetToReach = 1.5f;
				moveHorizState.distanceFromWhichToRun = 2.5f;
				moveHorizState.stopEvenIfTargetStillMoving = true;
				otherMember.controller.SetState(moveHorizState);
			}
		}
	}

	public override void OnExit() {
		base.OnExit();
		portable.controller.onStateChanged -= OnPortableStateChanged;
		// Null-conditional, so exiting without a circus or leader passes null.
		TinySelector.instance.setControllableSelection(circus?.GetLeader()?.brain);

	}

	private void OnPortableStateChanged(System.Type fromState, System.Type toState) {
		// Leaving the carried state or entering the dummy state both count as a drop.
		if (fromState == typeof(MastaBeingCarriedInput) || toState == typeof(MastaDummyAI)) {
			// Portable has been dropped
			circus.SetFormation<DefaultFormation>();
		}
	}

}

public readonly struct BrainPlayableStatusUpdateEvent {
	public BrainBase updatedBrain { get; }
	public bool newValue { get; }

	public BrainPlayableStatusUpdateEvent(BrainBase updatedBrain, bool newValue) {
		this.updatedBrain = updatedBrain;
		this.newValue = newValue;
	}
}

public readonly struct CarriedStatusUpdateEvent {
	public KappaToBeCarried kappaToBeCarried { get; }
	public bool newValue { get; }

	public CarriedStatusUpdateEvent(KappaToBeCarried kappaToBeCarried, bool newValue) {
		this.kappaToBeCarried = kappaToBeCarried;
		this.newValue = newValue;
	}
}
