/*
 * Spawns dripping objects from a pooled prefab at this position, each shifted by a random x offset
 * within spawnOffset, repeating every spawnTimer seconds unless oneShotSpawn is set. Materializing
 * restarts the timer, and dematerializing destroys every pooled drip. When the object is selected
 * in the editor, gizmos show the offset range and the line to the drip's fall destination.
 */
using DalteLix.Chronos;
using UnityEngine;
using System.Collections.Generic;

public class OisterSpawnPrefab : OisterBase
{
	public GameObject spawnPrefab;
	[Tooltip("interval de spawn")]public float spawnTimer;
	public MinMaxRange spawnOffset;
	[Header("Override Fall setting")]public bool overrideFallSpeed;
	public float fallSpeedOverride;
	public bool oneShotSpawn=true;

	Vector2 originPos;
	float timer;
	List<OisterDripping> pool = new List<OisterDripping>();

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
		timer = 0;
    }
    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        foreach (var drip in pool)
            drip.destroy();
        pool.Clear();
    }
    protected override void oisterUpdate()
    {
		base.oisterUpdate();
		// With oneShotSpawn true, this update never calls spawn.
		if( oneShotSpawn == false )
		{
			timer += Time.deltaTime;
			if(timer >= spawnTimer)
			{
				spawn();
			}
		}
    }

	void spawn()
	{
		timer = 0;
		float offsetX = 0;
		// A range of 0 to 0 counts as unset and keeps drops straight below. Example: min -1 and
		// max 1 put each drop anywhere from one unit left to one unit right.
		if (spawnOffset.isSet)
			offsetX = Random.Range(spawnOffset.min, spawnOffset.max);

		originPos = transform.position;
		Vector2 spawnPoint = originPos;
		spawnPoint.x += offsetX;

		var drip = getAvailableDrop();
		if (drip == null)
		{
			drip = Instantiate(spawnPrefab).GetComponent<OisterDripping>();
			pool.Add(drip);
		}

		drip.position = spawnPoint;
		drip.materialize();

		if (overrideFallSpeed)
			drip.fallSpeed= fallSpeedOverride;
    }

	OisterDripping getAvailableDrop()
	{
		foreach(var drip in pool)
		{
			if (!drip.isMaterialized())
				return drip;
		}

		return null;
	}


    protected override void drawGizSelec()
    {
        base.drawGizSelec();
		Vector3 spawnOffsetMin = transform.position;
		spawnOffsetMin.x += spawnOffset.min;
        Vector3 spawnOffsetMax = transform.position;
		spawnOffsetMax.x += spawnOffset.max;
		Gizmos.color = Color.yellow;
		Gizmos.DrawLine(spawnOffsetMin, spawnOffsetMax );

        Vector3 destination = (Vector3)OisterDripping.FetchFallDestination(transform.position, (int)spawnPrefab.GetComponent<OisterDripping>().groundDetection);
        // A zero vector is treated as no destination found, so no green line is drawn.
        if(destination.sqrMagnitude != 0 )
		{
            Gizmos.color = Color.green;
            Gizmos.DrawLine(transform.position, destination);
        }
        
    }

	[System.Serializable]
	public struct MinMaxRange
	{
		public float min;
		public float max;

		public bool isSet { get { return min != 0 || max != 0; } }

	}
}
