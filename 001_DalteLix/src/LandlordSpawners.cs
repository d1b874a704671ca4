/*
 * Places homeless landlord critters at pivot points once the village is serialized. This runs only
 * when the homeless village feature is unlocked and no spawn is already running. getSolos picks
 * landlords the Encyclopedia contains and whose building is not constructed. spawnHomelesses caps
 * them at MAX_HOMELESS, requests each from the factory, waits for each to be ready and snaps it to
 * a pivot. build stores the component in the static instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LandlordSpawners : TiniesVillageObject {


	protected override bool isVerbose() {
		return base.isVerbose() || Terbosity.IsToggled(TerbositySection.village);
	}

	public static LandlordSpawners instance;

	public LifletSignatures landlords;

	private static int MAX_HOMELESS => 3;

	public Transform[] pivots;

	protected override void build() {
		base.build();
		instance = this;
	}

	/// <summary>
	/// A forced validation rebuilds pivots from the direct children, in child order.
	/// </summary>
	protected override void validate(bool force = false) {
		base.validate(force);
		if (force) {
			pivots = new Transform[transform.childCount];
			for (int i = 0; i < transform.childCount; i++) {
				pivots[i] = transform.GetChild(i);
			}
		}
	}


	/// <summary>
	/// Setup also waits until the selector exists and has a controlled selection.
	/// </summary>
	protected override IEnumerator execDelayedSetup() {
		yield return base.execDelayedSetup();
		yield return new WaitUntil(() => TinySelector.instance != null && TinySelector.instance.HasControlledSelection);
	}

	protected override void onVillageSerialized() {
		base.onVillageSerialized();
		if (!GlobalVillageFeatures.Instance.featsVillage.isUnlock(GameplayFeatureVillage.villageHomeless)) {
			Debug.LogWarning("lords.spawn : /! homeless feat is LOCKED");
			Debug.LogWarning("no homeless until end of tutorial : tutorial will manage spawning");
			return; //this is the tutorial to teach how to spawn lords
		}


		// coSpawning blocks a second run while one is active; spawnHomelesses clears it when done.
		if (coSpawning != null) {
			Debug.LogError("already spawning lords ??");
			return;
		}
		List<SignatureTiny> solos = getSolos();
		if (solos.Count > 0) {
			coSpawning = StartCoroutine(spawnHomelesses(solos));
		}
	}

	private List<SignatureTiny> getSolos() {
		List<SignatureTiny> ret = new();
		foreach (SignatureTiny tiny in landlords.getSignatures<SignatureTiny>()) {
			if (!Encyclopedia.Instance.Contains(tiny)) {
				continue; //lock
			}
			if (SaveViewEvents.isConstructed(tiny.building))//it's housed
            {
				continue;
			}
			ret.Add(tiny);
		}
		return ret;
	}
	
	Coroutine coSpawning;

	IEnumerator spawnHomelesses(List<SignatureTiny> solos) {
		List<Transform> targets = new();
		targets.AddRange(pivots);
		targets.shuffle();

		// Excess landlords are dropped from the end of the list, so five solos keep the first
		// three.
		if (MAX_HOMELESS > -1) {
			while (solos.Count> MAX_HOMELESS) {
				solos.RemoveAt(solos.Count - 1);
			}
		}
		if (solos.Count > 0) {
			List<BrainCritterTiny> critters = new List<BrainCritterTiny>();
			foreach (SignatureTiny solo in solos) {
				BrainCritterTiny fetched = FactoryTiny.get().browse(solo.Identity.sub, true);
				critters.Add(fetched);
				yield return null;
			}
			// Each critter takes the next pivot from targets. Once targets run out, spawnHomeless
			// picks a random pivot.
			foreach (BrainCritterTiny brain in critters) {
				yield return new WaitUntil(() => brain.IsReadyDelayed);
				Transform specifiedPos = null;
				if (targets.Count > 0) {
					specifiedPos = targets[0];
					targets.RemoveAt(0);
				}

				spawnHomeless(brain, specifiedPos);
			}
		}
		coSpawning = null;
	}

	/// <summary>
	/// With no pivots, the component's own transform is used.
	/// </summary>
	private Transform getRandomSpawn() {
		if (pivots.Length == 0) {
			Debug.LogError("not normal", this);
			return transform;
		}
		return pivots[UnityEngine.Random.Range(0, pivots.Length)];
	}

	public void spawnHomeless(BrainCritterTiny tiny, Transform specificPivot = null) {
		if (specificPivot == null) {
			specificPivot = getRandomSpawn();
		}

		tiny.spawnAtSnap(specificPivot.position);
		if (!tiny.isMaterialized()) {
			tiny.materialize();
		}
		// Critters the selector does not treat as controllable are made unplayable and have
		// physics turned off.
		if (!TinySelector.instance.isCurrentControllable(tiny)) {
			tiny.SetPlayable(false);
			tiny.SetPhysicsActive(false);
		}
	}
}
