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
        /// <summary>
        /// Reading material creates a per-image instance, which is why edit mode is declined.
        /// </summary>
        protected override void DoAnimation(float progress) => this.target.material.SetFloat(this.property, Mathf.Lerp(this.start, this.end, progress));
    }
}
