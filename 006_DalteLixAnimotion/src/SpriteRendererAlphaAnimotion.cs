/*
 * Fades a SpriteRenderer by lerping only its alpha; the color is read back on each call, so
 * changes made elsewhere to red, green and blue are kept.
 */
using System;
using UnityEngine;

namespace DalteLix.Animotion
{
    [Serializable]
    public class SpriteRendererAlphaAnimotion : Animotion
    {
        public SpriteRenderer target;
        [Range(0, 1)] public float start;
        [Range(0, 1)] public float end = 1;

        protected override bool IsProperlyConfigured() => this.target != null;

        protected override void DoAnimation(float progress)
        {
            float alpha = Mathf.Lerp(this.start, this.end, progress);
            Color color = this.target.color;
            color.a = alpha;

            this.target.color = color;
        }
    }
}
