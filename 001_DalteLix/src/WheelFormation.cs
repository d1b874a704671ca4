/*
 * Turns the group into a rolling wheel. On enter, a pooled wheel is placed at the leader and sized
 * to the group. The leader absorbs it, it is promoted to leader, and it takes control with road
 * input. Every other member gets an evenly spaced slot on the wheel with a staggered start. On
 * exit the wheel quits, goes back to the pool, and the original leader is promoted and selected
 * again. Leaving road input returns to DefaultFormation.
 */
using DalteLix.Factory;
using UnityEngine;

public class WheelFormation : Formation {
	private GameObjectFactory<BrainWheel> wheelFactory;
	private CircusMember originLeader;
	private CircusMember wheel;

	public override void OnEnter() {
		// Looked up once and kept; a WheelFactoryContainer must exist in the scene.
		if (wheelFactory == null) {
			wheelFactory = Object.FindObjectOfType<WheelFactoryContainer>().factory;
		}

		// Saved before the wheel is promoted, so OnExit can restore it.
		originLeader = circus.GetLeader();
		wheel = FetchWheel();

		Configure(wheel.brain);
		AddAndPromote(wheel);

		TinySelector.instance.setControllableSelection(wheel.brain);

		base.OnEnter();

		AllocateStates();
	}

	private CircusMember FetchWheel() {
		BrainWheel wheelBrain = wheelFactory.GetProduct();
		return wheelBrain.GetConcreteCapacityOfType<KappaCircusProxy>().member;
	}

	private void Configure(BrainBase wheelBrain) {
		wheelBrain.position = circus.GetLeader().transform.position;
		wheelBrain.transform.eulerAngles = Vector3.zero;
		// Computed before the wheel joins, so it counts only the original members.
		float radius = ComputeWheelRadius();
		wheelBrain.transform.localScale = new Vector3(radius, radius, 1);
	}

	private float ComputeWheelRadius() {
		// Gives 2.5 of circumference per member: 4 members give 10/(2π), about 1.59.
		return circus.members.Count * 2.5f / (Mathf.PI * 2);
	}

	private void AddAndPromote(CircusMember wheel) {
		circus.GetLeader().circusProxy.Absorb(wheel.circusProxy);
		circus.Promote(wheel);
	}

	private void AllocateStates() {
		AllocateLeaderState();
		AllocateFollowerStates();
	}

	private void AllocateLeaderState() {
		circus.GetLeader().controller.SetState<MastaOnTheRoadInput>();
	}

	private void AllocateFollowerStates() {
		CircusMember[] membersByDistanceFromLeader = circus.GetMembersSortedByDistanceFromLeader();
		for (int i = 1; i < membersByDistanceFromLeader.Length; i++) {
			AllocateFollowerStateTo(membersByDistanceFromLeader[i], i);
		}
	}

	private void AllocateFollowerStateTo(CircusMember follower, int indexInTheWheel) {
		var transitToHangState = follower.controller.GetStateOfType<MastaDoWheelAI>();
		transitToHangState.wheel = circus.GetLeader().transform;
		(transitToHangState.positionInTheWheel, transitToHangState.angle) = ComputePositionAndAngleAt(indexInTheWheel);
		// Slot 3 starts 0.3 later than slot 0 would, so members join one after another.
		transitToHangState.delay = 0.1f * indexInTheWheel;

		follower.controller.SetState(transitToHangState);
	}

	private (Vector2 position, float angle) ComputePositionAndAngleAt(int index) {
		// The count now includes the wheel: wheel plus 4 members gives 4 slots 90° apart. Slot 1
		// sits at (0.8, 0) with angle 180.
		float stepAngle = 2 * Mathf.PI / (circus.members.Count - 1);
		return (
			CircularToCartesianCoords(0.8f, -Mathf.PI / 2 + stepAngle * index),
			90 + stepAngle * index * Mathf.Rad2Deg
			);
	}

	private Vector2 CircularToCartesianCoords(float radius, float angle) {
		return new Vector2(radius * Mathf.Cos(angle), radius * Mathf.Sin(angle));
	}

	public override void OnExit() {
		base.OnExit();
		wheel.circusProxy.Quit();
		wheelFactory.Recycle(wheel.brain as BrainWheel);
		circus.Promote(originLeader);

		TinySelector.instance.setControllableSelection(originLeader.brain);
	}

	protected override void OnLeaderControllerStateSwitchedFrom(System.Type previousType) {
		base.OnLeaderControllerStateSwitchedFrom(previousType);

		if (previousType == typeof(MastaOnTheRoadInput)) {
			circus.SetFormation(new DefaultFormation());
		}
	}
}
