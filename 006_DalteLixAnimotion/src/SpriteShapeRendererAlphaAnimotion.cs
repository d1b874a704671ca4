/*
 * Fades a SpriteShapeRenderer by lerping alpha from start to end while keeping the renderer's
 * current red, green and blue, read fresh on every call; the defaults go from transparent to
 * opaque.
 */
using System;
using UnityEngine;
using UnityEngine.U2D;

namespace DalteLix.Animotion
{
    [Serializable]
    public class SpriteShapeRendererAlphaAnimotion : Animotion
    {
        public SpriteShapeRenderer target;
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
