/*
 * Scrolls a ScrollRect vertically each frame at a rate kept from the latest Scroll call.
 */
using DalteLix.Factory;
using UnityEngine;
using UnityEngine.UI;

namespace DalteLix.UIComponent
{
    public class UIComponentScrollView : UIComponentFeedee
    {
        [Header("Components")]
        public ScrollRect scrollRect;

        [Header("Parameters")]
        public float scrollSpeed;
        private float currentMotion;

        protected override Transform GetChildrenContainer()
        {
            return scrollRect.content;
        }

        public void Scroll(float motion)
        {
            currentMotion = Mathf.Clamp(motion, -1f, 1f);
        }

        void Update()
        {
            // The speed is divided by content height: speed 200, height 1000 and motion 1 move 0.2
            // of the range per second, and the motion lasts until the next Scroll.
            scrollRect.verticalNormalizedPosition += currentMotion * (scrollSpeed / scrollRect.content.rect.height) * Time.deltaTime;
        }
    }
}
