/*
 * Moves and scales a Transform together in its parent's local space, lerping localPosition and
 * localScale with the same progress.
 */
using System;
using UnityEngine;

namespace DalteLix.Animotion
{
    [Serializable]
    public class TransformAnimotion : Animotion
    {
        public Transform target;
        public Vector3 startPosition = Vector3.zero;
        public Vector3 endPosition = Vector3.zero;
        /// <summary>
        /// Equal defaults mean an unedited instance pins the target to the local origin at unit
        /// scale.
        /// </summary>
        public Vector3 startScale = Vector3.one;
        public Vector3 endScale = Vector3.one;

        protected override bool IsProperlyConfigured() => this.target != null;

        protected override void DoAnimation(float progress)
        {
            this.target.localPosition = Vector3.Lerp(this.startPosition, this.endPosition, progress);
            this.target.localScale = Vector3.Lerp(this.startScale, this.endScale, progress);
        }
    }
}
