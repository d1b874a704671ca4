/*
 * Gathers the components found under a pivot transform into candidates, skipping Transforms and,
 * when tags are set, any component whose object tag is not listed. candidates only changes when
 * fetchCandidates runs, which setPivot and setTags trigger when asked to fetch. The sprite
 * subclass narrows the search to SpriteRenderers and fades their alpha frame by frame through a
 * UniTask. A fade reads the candidates as they are when it starts, and starting another fade
 * cancels it through a shared CancellationTokenSource.
 */
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

/// <summary>
/// The parts of an appearance found under a pivot, optionally only on objects with given tags.
/// </summary>
[System.Serializable]
public class AppearanceLimbs
{
    /// <summary>
    /// With a null pivot, fetchCandidates leaves candidates empty.
    /// </summary>
    [SerializeField] protected Transform pivot;
    /// <summary>
    /// Null or empty means no tag filter.
    /// </summary>
    [SerializeField] protected string[] tags;

    /// <summary>
    /// Public and filled by fetchCandidates; whatever it holds when a fade starts is what the fade
    /// touches.
    /// </summary>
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
        // Without a pivot the tags are only stored, and candidates keep their old content.
        if (fetch && hasPivot) fetchCandidates();
    }

    public void fetchCandidates()
    {
        // Cleared first, so a call with no pivot ends with an empty list rather than stale parts.
        candidates.Clear();
        if (pivot == null) return;

        foreach (Component cmp in fetch(pivot))
        {
            if (cmp is Transform) continue;
            // Tags are compared exactly, so an object is kept only if its tag string is in the
            // array.
            if (hasTags && System.Array.IndexOf(tags, cmp.tag) < 0) continue;
            candidates.Add(cmp);
        }
    }

    protected virtual Component[] fetch(Transform pivot)
    {
        // true includes inactive children, and the pivot's own components are returned as well.
        return pivot.GetComponentsInChildren<Component>(true);
    }
}

public class AppearanceLimbsSprites : AppearanceLimbs
{
    CancellationTokenSource fading;

    protected override Component[] fetch(Transform pivot)
    {
        return pivot.GetComponentsInChildren<SpriteRenderer>(true);
    }

    public void fadeTransparent(float duration) => fade(0f, duration);
    public void fadeOpaque(float duration) => fade(1f, duration);

    /// <summary>
    /// A new fade stops the one running and starts from the alpha the sprites have now.
    /// </summary>
    void fade(float alpha, float duration)
    {
        // The cancelled fade stops wherever it reached, and the new one takes those alphas as its
        // start.
        fading?.Cancel();
        fading = new CancellationTokenSource();
        fadeTo(alpha, duration, fading.Token).Forget();
    }

    async UniTaskVoid fadeTo(float alpha, float duration, CancellationToken token)
    {
        // Snapshot of the sprites and their current alphas; sprites added to candidates later are
        // not faded by this run.
        List<SpriteRenderer> sprites = new List<SpriteRenderer>();
        List<float> starts = new List<float>();
        foreach (Component cmp in candidates)
        {
            SpriteRenderer sprite = cmp as SpriteRenderer;
            if (sprite == null) continue;
            sprites.Add(sprite);
            starts.Add(sprite.color.a);
        }

        float time = 0f;
        float progress = 0f;
        while (progress < 1f)
        {
            // Waits a frame before each step, and a cancel returns quietly instead of throwing.
            if (await UniTask.Yield(token).SuppressCancellationThrow()) return;

            time += Time.deltaTime;
            // Example: duration 0.5 and 0.25 s elapsed gives progress 0.5, so alpha sits halfway
            // from the start value to the target; a duration of 0 or less reaches the target on
            // the first frame.
            progress = duration > 0f ? Mathf.Clamp01(time / duration) : 1f;
            for (int i = 0; i < sprites.Count; i++)
            {
                // Unity's null check skips sprites destroyed while the fade runs.
                if (sprites[i] == null) continue;
                Color color = sprites[i].color;
                color.a = Mathf.Lerp(starts[i], alpha, progress);
                sprites[i].color = color;
            }
        }
    }
}
