/*
 * Groups a layer of decor sprites that appear with a staggered overshooting pop and disappear by
 * collapsing to zero scale. validateSource rebuilds the renderer list from the direct children.
 * ShowGroup activates the object and runs PlayBounceAnimations, which starts one BouncyScale per
 * renderer, each bounceDelay apart. HideGroup zeroes the same transforms. In complex mode the
 * renderer's parent is scaled instead of the renderer itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;

public class DecorLayerGroup : TiniesObject
{
    /// <summary>
    /// When true, the renderer is searched anywhere under each child, and animations scale the
    /// renderer's parent transform rather than the renderer's own.
    /// </summary>
    [SerializeField] private bool complexLayer = false;
    [SerializeField][ReadOnly] private List<SpriteRenderer> renderers;
    [SerializeField] private bool isActiv;

    [SerializeField] private float fadeDuration = 1.5f;
    [SerializeField] private float bounceDuration = 0.4f;
    [SerializeField] private float bounceDelay = 0.08f;

    public bool IsActiv { get { return isActiv; } }

    protected override void validateSource(bool force = false)
    {
        base.validateSource(force);

        // The list is rebuilt from scratch on every validation, with one entry per direct child in
        // hierarchy order. A child with no renderer yields a null entry, and every loop below
        // skips those.
        renderers = new List<SpriteRenderer>();

        if (complexLayer)
        {
            foreach (Transform child in transform)
            {
                renderers.Add(child.GetComponentInChildren<SpriteRenderer>());
            }
        }
        else
        {
            foreach (Transform child in transform)
            {
                renderers.Add(child.GetComponent<SpriteRenderer>());
            }
        }
    }

    [ContextMenu("ShowGroup")]
    public void ShowGroup()
    {
        isActiv = true;
        gameObject.SetActive(true);
        // Unity refuses to start a coroutine on an inactive object, so the object is activated
        // first.
        StartCoroutine(PlayBounceAnimations());
    }

    public void HideGroup()
    {
        foreach (var r in renderers)
        {
            if (r == null) continue;
            var child = complexLayer ? r.transform.parent : r.transform;
            if (child == null) continue;
            // Zero scale means children whose bounce has not started yet stay invisible during the
            // next staggered show.
            child.localScale = Vector3.zero;
        }
        isActiv = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Alpha rises linearly with elapsed time: with a duration of 1.5 and 0.75 s elapsed it is 0.5.
    /// The last frame can push alpha past 1, which the loop after this one corrects.
    /// </summary>
    private IEnumerator ShowFade(float duration) // Fadiiiiingggg
    {
        float elapsedTime = 0f;

        foreach (var r in renderers)
        {
            if (r == null) continue;
            Color c = r.color;
            c.a = 0f;
            r.color = c;
        }

        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            float alpha = elapsedTime / duration;
            
            
            foreach (var r in renderers)
            {
                if (r == null) continue;
                Color c = r.color;
                c.a = alpha;
                r.color = c;
            }
            
            yield return null;
        }

        foreach (var r in renderers)
        {
            if (r == null) continue;
            Color c = r.color;
            c.a = 1f; // Ensure it's fully visible at the end
            r.color = c;
        }
    }

    private IEnumerator PlayBounceAnimations()
    {
        for (int i = 0; i < renderers.Count; i++)
        {
            var r = renderers[i];
            if (r == null) continue;
            Transform child = complexLayer ? r.transform.parent : r.transform;

            if (child != null)
                StartCoroutine(BouncyScale(child, bounceDuration));

            // Null renderers are skipped without waiting, but every other entry delays the next
            // one. With a delay of 0.08, the fifth child starts 0.32 s after the first.
            yield return new WaitForSeconds(bounceDelay);
        }
    }

    private IEnumerator BouncyScale(Transform target, float duration)
    {
        Vector3 start = Vector3.zero;
        Vector3 end = Vector3.one;
        target.localScale = start;

        float time = 0f;
        while (time < duration)
        {
            time += Time.deltaTime;
            float t = time / duration;

            // BackEaseOut = easeOutBack
            float s = 1.70158f; // Bounce amount (1.70158 is standard)
            // Shifting t to t-1 makes the cubic (s+1)t³+st²+1 run from 0 at the start to 1 at the
            // end and rise above 1 in between. With t = 0.75 it gives about 1.064, which is the
            // overshoot.
            t--;
            float easedT = t * t * ((s + 1) * t + s) + 1;

            // LerpUnclamped keeps eased values above 1, so the scale briefly exceeds one before
            // settling.
            target.localScale = Vector3.LerpUnclamped(start, end, easedT);
            yield return null;
        }

        // Frame steps rarely land exactly on duration, so the final scale is forced to one.
        target.localScale = end;
    }

}
