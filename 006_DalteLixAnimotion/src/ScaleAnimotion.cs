/*
 * Lerps a Transform's localScale from start to end; the defaults grow it from zero at progress 0
 * to unit size at 1.
 */
using System;
using UnityEngine;

namespace DalteLix.Animotion
{
    [Serializable]
    public class ScaleAnimotion : Animotion
    {
        public Transform target;
        public Vector3 start = Vector3.zero;
        public Vector3 end = Vector3.one;

        protected override bool IsProperlyConfigured() => this.target != null;
        protected override void DoAnimation(float progress) => this.target.localScale = Vector3.Lerp(this.start, this.end, progress);
    }
}
