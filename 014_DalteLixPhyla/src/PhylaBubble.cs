/*
 * An item whose visual is a container, persistent or not, holding a bubble object and an icon
 * object named by its two string fields.
 */
using System;
using UnityEngine;

namespace DalteLix.Phyla
{
    using Debug = UnityEngine.Debug;

    [System.Serializable]
    public class PhylaBubble : Phyla
    {
        public bool persistent;
        [Bubble]
        public string bubble;        
        [Content]
        public string content;

        protected override DalteLix.Displayable.Displayable BuildVisual(PhylaBuilder builder) {
            // The persistent flag chooses which container factory the builder draws from.
            return builder.Init(persistent)
                .AddBubble(bubble)
                .AddIcon(content)
                .Get();
        }

        /// <summary>
        /// Fails on the first empty name and logs it; only when both names are set does it defer to
        /// the base check.
        /// </summary>
        public override bool sanityCheck() {
            if (string.IsNullOrEmpty(bubble)) {
                Debug.LogError("bubble empty");
                return false;
            }
            if (string.IsNullOrEmpty(content)) {
                Debug.LogError("content empty");
                return false;
            }
            return base.sanityCheck();
        }
    }

}
