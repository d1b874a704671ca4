/*
 * Blends an Image's color from start to end on all four channels, alpha included; with the
 * defaults, progress 0.5 gives mid-gray (0.5, 0.5, 0.5, 1).
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DalteLix.Animotion
{
    [Serializable]
    public class ImageColorAnimotion : Animotion
    {
        public Image target;
        public Color start = Color.black;
        public Color end = Color.white;

        protected override bool IsProperlyConfigured() => this.target != null;
        protected override void DoAnimation(float progress) => this.target.color = Color.Lerp(this.start, this.end, progress);
    }
}
