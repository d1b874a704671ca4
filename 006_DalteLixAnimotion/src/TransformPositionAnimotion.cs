/*
 * Moves a Transform in local space, relative to its parent, by lerping localPosition from start to
 * end; both defaults are the origin.
 */
using System;
using UnityEngine;

namespace DalteLix.Animotion
{
    [Serializable]
    public class TransformPositionAnimotion : Animotion
    {
        public Transform target;
        public Vector3 start = Vector3.zero;
        public Vector3 end = Vector3.zero;

        protected override bool IsProperlyConfigured() => this.target != null;
        protected override void DoAnimation(float progress) => this.target.localPosition = Vector3.Lerp(this.start, this.end, progress);
    }
}
