/*
 * Rotates a Transform by lerping each local Euler angle separately, so going from 350 to 10
 * degrees turns back through 180 at progress 0.5 instead of 20 degrees forward.
 */
using System;
using UnityEngine;

namespace DalteLix.Animotion
{
    [Serializable]
    public class TransformEulerAnglesAnimotion : Animotion
    {
        public Transform target;
        public Vector3 start = Vector3.zero;
        public Vector3 end = Vector3.zero;

        protected override bool IsProperlyConfigured() => this.target != null;
        protected override void DoAnimation(float progress) => this.target.localEulerAngles = Vector3.Lerp(this.start, this.end, progress);
    }
}
