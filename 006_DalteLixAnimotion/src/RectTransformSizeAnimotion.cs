/*
 * Resizes a RectTransform by lerping a width (x) and a height (y) from start to end.
 */
using System;
using UnityEngine;

namespace DalteLix.Animotion
{
    [Serializable]
    public class RectTransformSizeAnimotion : Animotion
    {
        public RectTransform target;
        public Vector2 start;
        public Vector2 end;

        protected override bool IsProperlyConfigured() => this.target != null;

        protected override void DoAnimation(float progress)
        {
            Vector2 size = Vector2.Lerp(this.start, this.end, progress);

            // Each axis goes through SetSizeWithCurrentAnchors, which adjusts sizeDelta so the
            // final rect size matches even when the anchors stretch.
            this.target.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
            this.target.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
        }
    }
}
