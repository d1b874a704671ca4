using System;

namespace fwp.screens
{
    /// <summary>
    /// Overlays are screens whose scene is named overlay-name.
    /// </summary>
    public static class ScreenOverlay
    {
        public const string prefix = "overlay-";

        public static string filterName(string overlayName)
        {
            if (overlayName.StartsWith(prefix))
            {
                return overlayName;
            }
            return prefix + overlayName;
        }

        /// <summary>
        /// onLoaded is called once the overlay is present, before it opens : the overlay has not
        /// built its content yet (reactBeforeOpening), so it may set what that content is made from
        /// </summary>
        public static ScreenWrapper openOverlay(string overlayName, Action<ScreenObject> onLoaded)
        {
            return new ScreenWrapper(filterName(overlayName), onLoaded, null);
        }

        /// <summary>
        /// onOpened is called once the overlay has opened
        /// </summary>
        public static ScreenWrapper openOverlayWrap(string overlayName, Action<ScreenObject> onOpened)
        {
            return new ScreenWrapper(filterName(overlayName), null, onOpened);
        }
    }
}
