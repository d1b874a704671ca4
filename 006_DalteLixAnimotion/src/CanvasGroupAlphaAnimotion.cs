/*
 * Fades a CanvasGroup by lerping its alpha from start to end; Mathf.Lerp clamps progress to 0..1,
 * so curve overshoot stops at the end values.
 */
using System;
using UnityEngine;

namespace DalteLix.Animotion
{
    [Serializable]
    public class CanvasGroupAlphaAnimotion : Animotion
    {
        public CanvasGroup target;
        [Range(0, 1)] public float start;
        [Range(0, 1)] public float end = 1;

        protected override bool IsProperlyConfigured() => this.target != null;
        protected override void DoAnimation(float progress) => this.target.alpha = Mathf.Lerp(this.start, this.end, progress);
    }
}
