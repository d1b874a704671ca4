/*
 * On interaction, points global spawn at the village if a spawn instance exists, saves, then runs
 * the checkpoint wait with save_vcam.
 */
using UnityEngine;
using Cinemachine;

public class OisterVillageGazibo : OisterTouchable
{
	public CinemachineVirtualCamera save_vcam;

	public override void StartInteraction(BrainBase brain, string action)
	{
		if (GlobalSpawn.Instance != null)
			GlobalSpawn.Instance.data.spawnData = NavSpawnData.ToVillage;

		SaveMgr.saveGazibo();

		StartCoroutine(OisterCheckpoint.execWaitSave(save_vcam));
	} // StartInteraction
} // OisterVillageGazibo
