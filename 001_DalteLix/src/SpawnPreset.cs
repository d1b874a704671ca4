/*
 * A spawn preset asset that flags travel to its arrival on the global spawn and then applies its
 * optional catalog.
 */
using fwp.save;

using DalteLix.Singleton;

using UnityEngine;


[CreateAssetMenu(menuName = "Lanravex/Presets/+ spawn", order = 1)]
public class SpawnPreset : TiniesScriptable
{
	[SerializeField] private CatalogPreset catalog;
	[SerializeField] private InfoConnectorArrival arrival;

	public InfoConnectorArrival Arrival => arrival;

	public void apply()
	{
		// A missing arrival or a missing GlobalSpawn instance stops the method with an error, and
		// the catalog is not applied either.
		if (arrival == null) { Debug.LogError("/! no arrival in preset " + name, this); return; }

		if (GlobalSpawn.Instance == null)
		{ Debug.LogError("can't apply spawn preset, no global spawn instance"); return; }

		GlobalSpawn.Instance.flagTravel(arrival);

		// The catalog runs after the travel flag. If it has its own spawnWhere, that arrival is
		// flagged second.
		if (catalog != null)
			catalog.apply();
	}

	public override string ToString()
	{
		return "spawn.preset." + this.name + " \t" + arrival.stringify();
	}
}
