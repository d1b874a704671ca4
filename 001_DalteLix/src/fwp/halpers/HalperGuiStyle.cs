using UnityEngine;

namespace fwp.halpers
{
    public static class HalperGuiStyle
    {
        /// <summary>
        /// Font size as a percent of the screen height, e.g. 2 on a 1080 screen gives 21.
        /// </summary>
        public static int getPropSizedTextSize(float percentOfScreenHeight)
        {
            return Mathf.FloorToInt(Screen.height * percentOfScreenHeight / 100f);
        }
    }
}
