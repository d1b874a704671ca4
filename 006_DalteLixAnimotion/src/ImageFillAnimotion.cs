/*
 * Lerps an Image's fillAmount from start to end, which shows only when the Image type is Filled;
 * the defaults run from empty at 0 to full at 1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DalteLix.Animotion
{
    [Serializable]
    public class ImageFillAnimotion : Animotion
    {
        public Image target;
        [Range(0, 1)] public float start;
        [Range(0, 1)] public float end = 1;

        protected override bool IsProperlyConfigured() => this.target != null;
        protected override void DoAnimation(float progress) => this.target.fillAmount = Mathf.Lerp(this.start, this.end, progress);
    }
}
