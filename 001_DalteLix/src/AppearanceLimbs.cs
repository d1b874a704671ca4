using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The parts of an appearance found under a pivot, optionally only on objects with given tags.
/// </summary>
[System.Serializable]
public class AppearanceLimbs
{
    [SerializeField] protected Transform pivot;
    [SerializeField] protected string[] tags;

    public List<Component> candidates = new List<Component>();

    public bool hasPivot => pivot != null;
    public bool hasTags => tags != null && tags.Length > 0;

    public void setPivot(Transform pivot, bool fetch)
    {
        this.pivot = pivot;
        if (fetch) fetchCandidates();
    }

    public void setTags(string[] tags, bool fetch)
    {
        this.tags = tags;
        if (fetch && hasPivot) fetchCandidates();
    }

    public void fetchCandidates()
    {
        candidates.Clear();
        if (pivot == null) return;

        foreach (Component cmp in fetch(pivot))
        {
            if (cmp is Transform) continue;
            if (hasTags && System.Array.IndexOf(tags, cmp.tag) < 0) continue;
            candidates.Add(cmp);
        }
    }

    protected virtual Component[] fetch(Transform pivot)
    {
        return pivot.GetComponentsInChildren<Component>(true);
    }
}

public class AppearanceLimbsSprites : AppearanceLimbs
{
    protected override Component[] fetch(Transform pivot)
    {
        return pivot.GetComponentsInChildren<SpriteRenderer>(true);
    }
}
