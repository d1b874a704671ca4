/*
 * A metro station node on the map that travels between pivots. It keeps an array of the metro
 * lines that leave it, and it rebuilds that array only on a forced validation, by scanning every
 * line in the scene for one that links this station to each other station. Whether the station is
 * unlocked, disabled or has a destination comes from its signature's state in the encyclopedia and
 * the save view. On each visual update, an unlocked station shows its landmark and reveals each of
 * its lines whose far end is another unlocked station.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// a map's node giving access to travel between pivots
/// </summary>
public class MapPivotMetro : PivotsData
{
    public SignatureVanguardia vanguardiaSignature;
    [SerializeField, Header("line connections")]
    private MapMetroLine[] lines;
    public GameObject landmark;

    /// <summary>
    /// The connection array is rebuilt only when force is true; a normal validation keeps the
    /// stored lines.
    /// </summary>
    protected override void validateInstance(bool force = false)
    {
        base.validateInstance(force);
        if (force)
        {
            validateConnections();
        }
    }

    private void validateNameBySignature()
    {
        if (vanguardiaSignature == null)
        {
            GetComponentInChildren<TMPro.TextMeshProUGUI>().SetText("<no signature>");
            return;
        }
        GetComponentInChildren<TMPro.TextMeshProUGUI>().SetText(vanguardiaSignature.ui.DisplayNameLocalized);
    }

    private void validateConnections()
    {
        // Inactive lines are included, so lines that are hidden at the time of the scan are still
        // found.
        MapMetroLine[] paths = GameObject.FindObjectsByType<MapMetroLine>(FindObjectsInactive.Include, FindObjectsSortMode.None);
        Debug.Log("?refresh others connection of " + this.name + ", paths x" + paths.Length, this);
        var found = new List<MapMetroLine>();
        // For each other pivot, the first scanned line where isLink(this, other) holds is kept. A
        // pivot with no such line is logged as an error and skipped, so the array can be shorter
        // than the number of other pivots.
        foreach (MapPivotMetro other in others)
        {
            if (other == this)
            { continue; }
            Debug.Log("\t\t" + this.name + " ?> " + other.name, this);
            MapMetroLine conn = null;
            foreach (var path in paths)
            { // there must be one given towards other pivot
                if (path.isLink(this, other))
                {
                    conn = path;
                    break;
                }
            }
            if (conn == null)
            {
                Debug.LogError("no path from:" + this.name + " to:" + other.name, this);
                continue;
            }
            Debug.Log("+" + other + " <-> " + conn.name, conn);
            found.Add(conn);
        }
        // The old array is replaced, not merged, and setDirty follows so the new array is
        // recorded.
        lines = found.ToArray();
        setDirty();
    }

    /// <summary>
    /// Returns true as soon as one non-null path lists both this station's signature and the given
    /// pivot's signature as destinations. Null entries are warned about and skipped, and an empty
    /// array gives false.
    /// </summary>
    public bool evalConnectedTo(MapPivotMetro pivot, MapMetroLine[] paths)
    {
        foreach (MapMetroLine path in paths)
        {
            if (path == null)
            {
                Debug.LogWarning("path is null @" + this.name, this);
                continue;
            }

            if (path.isDestination(this.vanguardiaSignature) && path.isDestination(pivot.vanguardiaSignature))
            {
                return true;
            }
        }
        return false;
    }

    public override bool isDisabled()
    {
        return SaveViewEncyclopedia.IsDisabled(vanguardiaSignature);
    }
    /// <summary>
    /// False when there is no signature or when its arrival id is null or empty.
    /// </summary>
    public override bool hasTarget()
    {
        if (vanguardiaSignature == null)
        {
            return false;
        }
        return !string.IsNullOrEmpty(vanguardiaSignature.arrival.arrival);
    }

    public override bool isUnlocked()
    {
        return Encyclopedia.Instance.Contains(vanguardiaSignature);
    }

    /// <summary>
    /// Compares the given id with the signature's arrival id; the signature is read without a null
    /// check.
    /// </summary>
    public bool matchUid(string arrUid)
    {
        return vanguardiaSignature.arrival.arrival == arrUid;
    }

    /// <summary>
    /// The landmark is active exactly when this station is unlocked. A line is revealed only when
    /// both of its ends are unlocked: this station passes the unlocked check above, and the other
    /// station passes the check in the loop.
    /// </summary>
    protected override void updateVisual()
    {
        if (landmark)
        {
            landmark.SetActive(isUnlocked());
        }
        base.updateVisual();
        // reveal other connections
        if (!isUnlocked())
        {
            return;
        }

        foreach (MapPivotMetro metroPivot in getMetroPivots())
        {
            if (metroPivot == null || metroPivot == this || !metroPivot.isUnlocked())
            {
                continue;
            }
            foreach (MapMetroLine line in this.lines)
            {// there must be one given towards other pivot
                if (line == null || !line.isDestination(metroPivot.vanguardiaSignature))
                {
                    continue;
                }
                line.reveal();
            }
        }
    }


    // -------------------------
    // utils
    // -------------------------

    public static MapPivotMetro[] getMetroPivots()
    {
        // Uses the default search, so stations on inactive objects are not returned.
        return GameObject.FindObjectsByType<MapPivotMetro>(FindObjectsSortMode.None);
    }

    public override string stringifyOneLiner()
    {
        // With no signature, the null-conditional yields null and the result is just "metro#".
        return "metro#" + vanguardiaSignature?.ToString();
    }
}
