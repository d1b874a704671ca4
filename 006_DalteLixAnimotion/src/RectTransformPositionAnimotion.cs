/*
 * Moves a RectTransform's anchoredPosition, the offset of its pivot from its anchors, in a
 * straight line from start to end.
 */
using System;
using UnityEngine;

namespace DalteLix.Animotion
{
    [Serializable]
    public class RectTransformPositionAnimotion : Animotion
    {
        public RectTransform target;
        public Vector2 start;
        public Vector2 end;

        protected override bool IsProperlyConfigured() => this.target != null;

        protected override void DoAnimation(float progress)
        {
            this.target.anchoredPosition = Vector2.Lerp(this.start, this.end, progress);
        }
    }
}
