/*
 * Keeps unlocked values in a list and reports each real change to the subclass through
 * onLockStateChanged. Unlocking an unlocked value or locking a locked one changes nothing and
 * skips the callback, and clear empties the list without any callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public abstract class GlobalFeaturesUnlocking<GGEnum> 
    where GGEnum : Enum
{
    List<GGEnum> unlocked = new List<GGEnum>();

    protected abstract void onLockStateChanged(GGEnum feat, bool unlock);

    /// <summary>
    /// Returning the list's enumerator lets callers foreach over the instance directly.
    /// </summary>
    public List<GGEnum>.Enumerator GetEnumerator() { return unlocked.GetEnumerator(); }

    public void clear()
    {
        unlocked.Clear();
    }

    /// <returns>is a new unlock</returns>
    public bool setUnlock(GGEnum feat)
    {
        if (unlocked.Contains(feat))
            return false;

        unlocked.Add(feat);
        onLockStateChanged(feat, true);
        return true;
    }

    public void lockFeature(GGEnum feat)
    {
        if (!unlocked.Contains(feat)) return;
        unlocked.Remove(feat);
        onLockStateChanged(feat, false);
    }

    public bool isUnlocked(GGEnum feat)
    {
        return unlocked.Contains(feat);
    }

    public string stringify()
    {
        string txt = string.Empty;
        foreach (GGEnum val in unlocked)
        {
            // Each value is followed by a comma, including the last.
            txt += val.ToString() + ",";
        }
        return txt;
    }


}
