/*
 * Drops chestnuts on a tiny critter standing in this zone, one every timeBetweenChesnut seconds,
 * spawning each at the critter's x and the zone's top edge. The first target added decides which
 * critter is tracked; it is dropped when it leaves or dies. Fall objects are pooled and reused
 * once they are no longer materialized.
 */
using DalteLix.Chronos;
using UnityEngine;
using System.Collections.Generic;

public class OisterRunZone : OisterActor<BrainBase>
{
	[Header("refs")]
	public OisterObjectFall chestnutPrefab;

	[Header("balancing")]
	public float timeBetweenChesnut;
    private float elapsedTime;
	public float fallSpeedOverride;
	public LayerMask groundDetection;
    [SerializeField][ReadOnly] private BrainCritterTiny tinyTarget;

	List<OisterObjectFall> pool = new List<OisterObjectFall>();

	protected override void setupDelayed()
	{
		base.setupDelayed();
		setZoneActivity(true);
	}

    protected override void OnTargetAdded(BrainBase brain)
    {
		base.OnTargetAdded(brain);
		if (tinyTarget == null)
		{
			tinyTarget = brain as BrainCritterTiny;
			// Resetting the countdown here makes the first chestnut fall a full interval after the
			// critter arrives.
			elapsedTime = timeBetweenChesnut;
		}
    }

    protected override void OnTargetRemoved(BrainBase brain)
    {
		base.OnTargetRemoved(brain);
		
        if (brain as BrainCritterTiny==tinyTarget)
		{
			loseTarget();
		}
    }

    private  void loseTarget()
	{
        tinyTarget = null;
    }

	public void setZoneActivity(bool flag)
	{
		if (flag)
		{
			elapsedTime = timeBetweenChesnut;
		}
		else
		{
			// A zero countdown stops oisterUpdate from ticking, which pauses spawning until
			// setZoneActivity(true) or a new target sets the countdown again.
			elapsedTime = 0; 
		}
	}

	protected override void oisterUpdate()
	{
		base.oisterUpdate();
        if (tinyTarget == null) 
			return;

        if (tinyTarget.GetConcreteCapacityOfType<KappaToDie>().IsDead())
        {
            loseTarget();
			return;
        }

        // Example with timeBetweenChesnut 2: the countdown runs from 2 to 0, spawns a chestnut,
        // and restarts at 2.
        if (elapsedTime > 0)
		{
			elapsedTime -= Time.deltaTime;
			if(elapsedTime <= 0)
			{
				SpawnChestnut();
				elapsedTime = timeBetweenChesnut;
			}
		}
	}

	OisterObjectFall getFallObject( )
	{
		if( pool.Count > 0 )
		{
			foreach (var p in pool)
			{
				if( p.isMaterialized() == false )
                    return p;
            }
        }

        var result = Instantiate( chestnutPrefab.gameObject ).GetComponent<OisterObjectFall>();
		pool.Add(result);
		return result;
    }

	Vector2 getSpawnPosition()
	{
		Vector2 result = Vector2.zero;
        result.x = tinyTarget.positionX;
        result.y = Bbox.wTop;

        return result;
	}

	void SpawnChestnut()
	{
		var fallObj = getFallObject();
		var position = getSpawnPosition();

		fallObj.setupFall( position );

		// An override of zero or less keeps the prefab's own fall speed.
		if (fallSpeedOverride > 0)
			fallObj.fallSpeed = fallSpeedOverride;

		fallObj.fall();
	}

    protected override bool CanActOn(BrainBase brain)
    {
		return true;
    }

    protected override void ActOn(BrainBase brain)
    {
    }

}
