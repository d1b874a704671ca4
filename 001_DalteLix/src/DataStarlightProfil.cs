/*
 * Asset listing tint moments keyed by a StarlightMoments value; getMoment picks the entry for one
 * moment, and the context-menu action hands the whole profile to the Starlight manager.
 */
using System;

using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/new starlight profil", order = 1)]
public class DataStarlightProfil : ScriptableObject
{
    public string profilUid;
    public StarlightMoment[] moments;

    public StarlightMoment getMoment(StarlightMoments mom)
    {
        // A single-entry profile answers every lookup with that entry, whatever its moment value.
        if (moments.Length == 1)
        {
            return moments[0];
        }


        for (int i = 0; i < moments.Length; i++)
        {
            if (moments[i].moment == mom)
            {
                return moments[i];
            }
        }

        // Reached on an empty array or when no entry matches, and the caller then gets null.
        Debug.LogWarning("no moment class found for " + mom, this);

        return null;
        
    }

    [ContextMenu("apply")]
    private void cmApply()
    {
        // The second argument is true only in edit mode.
        Starlight.mgr.swapProfil(this, !Application.isPlaying);
    }

    public DataStarlightProfil copy()
    {
        var instance  = ScriptableObject.CreateInstance<DataStarlightProfil>();
        instance.profilUid = profilUid;
        // The copy points to the same array, so editing an element through either asset changes
        // both.
        instance.moments   = moments;

        return instance;
    }
}

[Serializable]
public class StarlightMoment
{
    public StarlightMoment moment_unused_guard => null;
    public StarlightMoments moment;
    public Color tint;
}
