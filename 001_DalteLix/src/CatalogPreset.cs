/*
 * A preset asset that, on apply(), pushes a bundle of progress into global singletons: postcards,
 * liflet signatures, a spawn arrival, gameplay and village feature unlocks, a lantern count, giga
 * encyclopedia flags and cairns. apply() runs postcards, signatures, spawn and features in that
 * order. SpawnPreset.apply() calls into it after flagging its own arrival. applySpawn here calls
 * flagTravel directly instead of SpawnPreset.apply(), so the two assets cannot call each other in
 * a loop.
 */
using System;

using DalteLix.Singleton;

using UnityEngine;



[CreateAssetMenu(menuName = "Lanravex/Presets/+ catalog", order = 1)]
public class CatalogPreset : TiniesScriptable
{
	[TextArea]
	[Tooltip("details on this catalog")]
	public string description;

	public SpawnPreset spawnWhere;

	[Header("explo")]
	public GameplayFeatureExplo explos;
	public GameplayFeaturePower powers;
	public GameplayFeaturePower powersUpgrade;
	
	[Header("village")]
	public GameplayFeatureVillage villages;
	public VillageOrnement ornementsPrimed;
	public VillageOrnement ornementsUnlocked;

	[Tooltip("va injecter ce compte dans le feature village")]
	public int lanternCount;

	[Header("going postal")]
	public LifletPostcards[] postcards;

	[Header("liflets")]
	public LifletSignatures[] liflets;

	[Header("map")]
	public LifletCairns[] cairns;

	[Header("gigas")]
	[SerializeField]
	private Giga[] gigas;

	/// <summary>
	/// One encyclopedia entry to mark: seen and crossed are independent, so an entry can be seen
	/// without being added, or the reverse.
	/// </summary>
	[Serializable]
	public struct Giga
	{
		public SignatureGiga giga;
		public bool seen;
		public bool crossed;
	}


	public void apply()
	{
		applyPostcards();
		applySignatures();
		applySpawn();
		applyFeatures();
	}

	void applySpawn()
	{
		if (spawnWhere == null) return;
		GlobalSpawn.Instance.flagTravel(spawnWhere.Arrival);
	}

	void applyFeatures()
	{

		// A zero value means nothing is selected, so the unlock call is skipped for that field.
		if (explos != 0)
		{
			GlobalGameplayFeatures.Instance.featsExplo.unlock(explos);
		}


		if (powers != 0)
		{
			GlobalGameplayFeatures.Instance.featsJobs.unlock(powers);

		}

		if (powersUpgrade != 0)
		{
			GlobalGameplayFeatures.Instance.featsJobsUpgraded.unlock(powersUpgrade);
		}

		if (villages != 0)
		{
			GlobalVillageFeatures.Instance.featsVillage.unlock(villages);
		}


		if (ornementsPrimed != 0)
		{
			GlobalVillageFeatures.Instance.ornements.prime(ornementsPrimed);
		}

		if (ornementsUnlocked != 0)
		{
			// Unlocked ornaments are primed first, so filling only ornementsUnlocked still leaves
			// them primed.
			GlobalVillageFeatures.Instance.ornements.prime(ornementsUnlocked);

			GlobalVillageFeatures.Instance.ornements.unlock(ornementsUnlocked);
		}

		// The lantern count is only ever raised: with 5 stored, a preset of 3 leaves 5, a preset
		// of 7 writes 7. The positive check makes the uint cast non-negative.
		if (lanternCount > 0 && lanternCount > GlobalVillageFeatures.Instance.lanternCount)
		{
			GlobalVillageFeatures.Instance.lanternCount = (uint)lanternCount;
		}


		foreach (var giEnt in gigas)
		{
			if (giEnt.giga == null) continue;

			if (giEnt.seen) SaveViewEncyclopedia.SetSeen(giEnt.giga);
			if (giEnt.crossed) Encyclopedia.Instance.AddItem(giEnt.giga);
		}


		//cairns 
		if (cairns.Length > 0)
			foreach (var cairn in cairns)
				cairn?.apply();
	}

	void applyPostcards()
	{
		// Postcard injection is refused whenever GameSetup.Existed is true, and a warning is
		// logged instead.
		if (GameSetup.Existed)
		{
			Debug.LogWarning("catalog.postcards :\tno injection when playing normal game");
			return;
		}

		foreach (var pcat in postcards)
		{
			if (pcat == null) continue;
			pcat.apply();
		}
	}

	void applySignatures()
	{
		// Null slots in the array are skipped rather than stopping the loop.
		foreach (var liflet in liflets)
		{
			if (liflet == null) continue;
			liflet.injectContentToEncyclopedia();
		}
	}
}
