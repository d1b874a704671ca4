namespace fwp.screens
{
    /// <summary>
    /// The loading screen is the screen of the scene screen-loading.
    /// </summary>
    public static class ScreenLoading
    {
        public const string screenName = "screen-loading";

        /// <summary>
        /// loads the loading screen when it is not present ; it stays hidden until shown
        /// </summary>
        public static void runetimeInit()
        {
            ScreensManager.load(screenName);
        }
    }
}
