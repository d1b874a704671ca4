/*
 * Collects every canvas under the screen once, inactive ones included, and switches the root ones
 * on or off together, remembering the last requested state.
 */
using UnityEngine;

namespace fwp.screens
{
    /// <summary>
    /// The root canvases of a screen, shown or hidden together.
    /// </summary>
    public class ScreenCanvas
    {
        Canvas[] canvases;
        /// <summary>
        /// Starts true so that the first setVisibility(false), in the screen's Awake, really hides
        /// the canvases.
        /// </summary>
        bool visible = true;

        public ScreenCanvas(ScreenObject owner)
        {
            canvases = owner.GetComponentsInChildren<Canvas>(true);
        }

        public bool isVisible() => visible;

        public void toggleVisible(bool flag)
        {
            visible = flag;
            foreach (Canvas c in canvases)
            {
                if (c != null && c.isRootCanvas)
                {
                    c.enabled = flag;
                }
            }
        }
    }
}
