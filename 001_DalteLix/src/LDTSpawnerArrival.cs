/*
 * Arrival spawner whose uids carry the "arr_" prefix. It can describe itself as an
 * InfoConnectorArrival built from the filtered scene name and its uid, and compare that with
 * another connector. It picks the team to spawn from the scene's biome and the saved explo team.
 */
using System.Collections.Generic;
using fwp.localizator;

public class LDTSpawnerArrival : LDTSpawner
{
    protected override string namePrefix()
    {
		return arr_prefix;

    }

    public bool MatchConnector(InfoConnectorArrival connArr)
	{
		return getConnector().MatchConnector(connArr);
	}

	public InfoConnectorArrival getConnector()
    {
		InfoConnectorArrival ret = new InfoConnectorArrival();
		ret.setup(this.miomeLayerFiltered, this.GetSpawnerUid());
		return ret;
	}

	/// <summary>
	/// The village biome always gets roadsterVillage. Elsewhere the explo feature team's jobs are
	/// used when non-empty, else teamJobsExplo.
	/// </summary>
	protected override string[] overrideSpawnIds() {

		string miome = MiomeSignature.extractBiomeUid(gameObject.scene.name);
		if (miome == "village") {

			if (IsRetour) {
				return StaticSignatures.roadsterVillage;
			}

			return StaticSignatures.roadsterVillage;
		}

		string[] featureTeam = GlobalTeamExplo.Instance.featureTeam.Jobs;
		if (featureTeam.Length > 0) {
			return featureTeam;
		}

		return StaticSignatures.teamJobsExplo;
	}
	 

     /// <summary>
     /// Returns the first arrival whose uid ends with the filter, else the first arrival found, or
     /// null when there are none.
     /// </summary>
     public static LDTSpawnerArrival fetchActiveConnector(string filterEndName = null)
	 {
		List<LDTSpawnerArrival> arr= LDTSpawner.getArrivals();
		if (arr.Count > 0) {
			if (!string.IsNullOrEmpty(filterEndName)) {
				foreach (LDTSpawnerArrival spwn in arr) {
					if (spwn.FilterEndWithSpawnUid(filterEndName)) {
						return spwn;
					}
				}
			}
			LDTSpawnerArrival ret = arr[0];
			TiniesCoreLogs.logInte("defaulting <color=red>active spawner</color> (filter ? " + filterEndName + ") x"+ arr.Count + " => "+ret.GetSpawnerUid());
			return ret;
		}
		TiniesCoreLogs.logInte("<color=red>active spawner</color> returning nothing");
		return null;
	 }
}
