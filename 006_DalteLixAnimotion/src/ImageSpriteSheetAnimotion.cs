/*
 * Picks a frame from the sprite array by rounding progress times the last index: with 5 sprites,
 * progress 0.6 gives 2.4, so frame 2, and progress 1 gives frame 4.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DalteLix.Animotion
{
    [Serializable]
    public class ImageSpriteSheetAnimotion : Animotion
    {
        public Image target;
        public Sprite[] spritesheet;

        protected override bool IsProperlyConfigured() => this.target != null && this.spritesheet != null && this.spritesheet.Length > 0;

        protected override void DoAnimation(float progress)
        {
            int index = Mathf.RoundToInt(progress * (this.spritesheet.Length - 1));
            this.target.sprite = this.spritesheet[index];
        }
    }
}
