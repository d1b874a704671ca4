/*
 * Debug spawner prefixed "spw" that spawns the saved explo feature team. Its context menu items
 * rewrite tiniesUids with preset teams.
 */
using UnityEngine;

public class LDTSpawnerDebug : LDTSpawner {
	protected override string namePrefix()
	{
		return "spw";
	}

	[Header("spawn team")]
	[TinyStringPicker]
	public string[] tiniesUids = new string[] { "active" };//do not forget to change this one if search sub signature mode... => use mountain for instance

	/// <summary>
	/// Without a save, or with an empty feature team, it returns null, so doSpawn reports null and
	/// spawns nothing.
	/// </summary>
	protected override string[]	overrideSpawnIds() {

		if (SaveMgr.HasSave) {
			string[] featureTeam = GlobalTeamExplo.Instance.featureTeam.Jobs;
			if (featureTeam.Length > 0) {
				return featureTeam;
			}

		}
		
		Debug.LogWarning("no saved team to spawn, empty", this);
		return null;
	}

	[ContextMenu("jobs : none")]
	void cmClean() {
		tiniesUids = new string[0] { };
	}
	[ContextMenu("jobs x5")]
	void cmForceJobs()
	{
		tiniesUids= StaticSignatures.teamJobsExplo;
		Debug.LogWarning("force jobs");
	}
	[ContextMenu("startup x5")]
	void cmForceStartup() {
		tiniesUids = StaticSignatures.teamAdventurers;
		Debug.LogWarning("force startup");
	}
}
