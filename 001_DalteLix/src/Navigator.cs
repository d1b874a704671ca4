using System;
using UnityEngine;

/// <summary>
/// Handles the kappa state
/// and all the specificities
/// that doesn't fit with common sense
/// </summary>
public class KappaNavigator : KappaBase, ISelectable, iTiniesFacebook, iZoneCrosser
{
    #region Implementation

    /// <summary>
    /// Null when no GlobalSpawn instance exists; the members below use it without a check.
    /// </summary>
    public NavigatorData Nav
    {
        get
        {
            if (GlobalSpawn.Instance != null) return GlobalSpawn.Instance.data;
            return null;
        }
    }

    #endregion

    #region enter_in_village_after_worldmap

    bool ISelectable.IsSelectable()
    {
        return true;
    }

    void ISelectable.onSelected()
    {
        // Selecting the navigator applies the stored zone crossing data.
        Nav.zocroData.apply();
    }

    void ISelectable.onUnselected()
    {
    }

    #endregion

    #region iTinies

    public void onCrossedSpawner(iTravelSpawner spw)
    {
        // The spawn data is overwritten, then the save is marked dirty so it gets written.
        this.Nav.spawnData = spw.getSpawnData();
        SaveMgr.SaveActive.setDirty("spawner.crossed");
    }

    ZoneCrosserData iZoneCrosser.getCrossData()
    {
        return Nav.zocroData;
    }

    void iZoneCrosser.onCrossData(ZoneCrosserData portalSolvedData)
    {
        this.Nav.zocroData = portalSolvedData;
        SaveMgr.SaveActive.setDirty("zone.crossed");
    }

    bool iZoneCrosser.isActiveCrosser()
    {
        // Counts as an active crosser only while it has a brain that is materialized.
        if (this.brain == null) return false;
        return brain.isMaterialized();
    }

    #endregion

    public BrainCritterTiny getBrain()
    {
        return this.brain as BrainCritterTiny;
    }
}

/// <summary>
/// save data that concerns the navigator in the level service
/// </summary>
[System.Serializable]
public class NavigatorData
{
    /* the navigator crossed a worldmap gate
     * it then goes at the worldmap and select a zone
     * when it's picked, the naviagtor initialize his related data
     */

    public ZoneCrosserData zocroData;

    /* the spawn */
    public NavSpawnData spawnData;

    /// <summary>
    /// Clears only the names; the spawn type is left unchanged.
    /// </summary>
    public void clear()
    {
        this.zocroData.jukeboxZone = string.Empty;
        this.spawnData.arr = string.Empty;
        this.spawnData.miome = string.Empty;
    }
}

/// <summary>
/// store information about the instance into the ES3 saga file
/// </summary>
[System.Serializable]
public struct NavSpawnData
{
    public SpawnType sType;

    /* the instance to spawn inside */
    public string miome;

    /* the arrival to use */
    public string arr;

    public string stringify()
    {
        // Formatted as type?miome, with :arr appended only when an arrival is set.
        return $"{sType}?{miome}{(!string.IsNullOrEmpty(arr) ? $":{arr}" : string.Empty)}";
    }

    public bool HasMiome => !string.IsNullOrEmpty(miome);
    /// <summary>
    /// An arrival counts only when a miome is also set.
    /// </summary>
    public bool HasArrival => HasMiome && !string.IsNullOrEmpty(arr);

    public InfoConnector getConn()
    {
        // Both connector getters return null when no miome is set.
        if (!HasMiome) return null;
        var ret = new InfoConnector();
        ret.setupMiomeSignature(miome);
        return ret;
    }

    public InfoConnectorArrival getConnArr()
    {
        if (!HasMiome) return null;
        var ret = new InfoConnectorArrival();
        ret.setupMiomeSignature(miome);
        ret.arrival = arr;
        return ret;
    }

    public static NavSpawnData ToVillage 
    {
        // Default destination: the common village, with no arrival.
        get { return new NavSpawnData() { sType = SpawnType.village, miome = "village_common", arr = string.Empty }; }
    }
}
