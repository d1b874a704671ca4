/*
 * Lerps one named float shader property on an Image, writing to a private copy of its material
 * rather than the shared one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DalteLix.Animotion
{
    [Serializable]
    public class ShaderFloatPropertyAnimotion : Animotion
    {
        public Image target;
        public string property;
        public float start;
        public float end = 1;

        protected override bool CanExecuteInEditMode() => false;
        protected override bool IsProperlyConfigured() => this.target != null;
        [NonSerialized] private Material instance;
        /// <summary>
        /// A per-image material instance is created before animating, which is why edit mode is declined.
        /// </summary>
        protected override void DoAnimation(float progress)
        {
            // A new copy is made when none exists yet or when something else has replaced the
            // Image's material, and it is copied from whatever material is current.
            if (this.instance == null || this.target.material != this.instance)
            {
                this.instance = new Material(this.target.material);
                this.target.material = this.instance;
            }
            this.instance.SetFloat(this.property, Mathf.Lerp(this.start, this.end, progress));
        }
    }
}
