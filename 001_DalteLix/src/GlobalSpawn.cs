/*
 * Persists where the player should appear next. flagTravel writes a connector's destination, spawn
 * type and optional arrival point into data, and HasSpawn treats a non-empty miome as a usable
 * spawn.
 */
using fwp.save;
using System;
using UnityEngine;

[Serializable]
public class GlobalSpawn : GlobalFeature
{
    public NavigatorData data = new NavigatorData();

    public static GlobalSpawn Instance
    {
        get => SaveDispatcher.Fetch<GlobalSpawn>();
    }

    public bool HasSpawn
    {
        get
        {
            if (data == null) return false;
            return !string.IsNullOrEmpty(data.spawnData.miome);
        }
    }

    public override void initMissingData()
    {
        if (data == null)
        {
            data = new NavigatorData();
        }
    }

    public override void resetData()
    {
        data.clear();
        // Replaces spawnData after clear, so the type starts at none and the arrival empty.
        data.spawnData = new NavSpawnData()
        {
            sType = SpawnType.none,
            arr = string.Empty,
        };
    }

    public void flagTravel(InfoConnector conn)
    {
        data.clear();
        data.spawnData.miome = conn.Destination;
        // Village connectors spawn at the village, all others at the miome.
        data.spawnData.sType = conn.IsVillage ? SpawnType.atVillage : SpawnType.atMiome;

        // Only arrival connectors carry an arrival point; for other connectors arr keeps what
        // clear left.
        InfoConnectorArrival arr = conn as InfoConnectorArrival;
        if (arr != null)
        {
            data.spawnData.arr = arr.arrival;
        }
        this.stringify(true);
    }

    public override string stringify()
    {
        var val = base.stringify();
        if (!HasSpawn)
        {
            val += "[no data]";
        }
        else
        {
            val += " spawn:" + data.spawnData.stringify();
            // Reached only when HasSpawn is true, so INVALID depends on HasMiome's own test.
            if (!data.spawnData.HasMiome)
            {
                val += " INVALID";
            }
        }
        return val;
    }
}
