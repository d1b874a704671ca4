/*
 * Blends a SpriteShapeRenderer's whole color, alpha included, from start to end; unlike the
 * alpha-only variant, it overwrites red, green and blue too.
 */
using System;
using UnityEngine;
using UnityEngine.U2D;

namespace DalteLix.Animotion
{
    [Serializable]
    public class SpriteShapeRendererColorAnimotion : Animotion
    {
        public SpriteShapeRenderer target;
        public Color start = Color.black;
        public Color end = Color.white;

        protected override bool IsProperlyConfigured() => this.target != null;
        protected override void DoAnimation(float progress) => this.target.color = Color.Lerp(this.start, this.end, progress);
    }
}
