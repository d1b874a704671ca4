using System;

namespace fwp.screens
{
    /// <summary>
    /// One call to open a screen : loads it if needed, then opens it.
    /// </summary>
    public class ScreenWrapper
    {
        public string screenName;
        public ScreenObject screen;

        Action<ScreenObject> onLoaded;
        Action<ScreenObject> onOpened;

        public ScreenWrapper(string screenName, Action<ScreenObject> onLoaded, Action<ScreenObject> onOpened)
        {
            this.screenName = screenName;
            this.onLoaded = onLoaded;
            this.onOpened = onOpened;

            // Loading starts in the constructor, and the callbacks come from ScreensManager.load.
            ScreensManager.load(screenName, solveLoaded);
        }

        void solveLoaded(ScreenObject loaded)
        {
            if (loaded == null)
            {
                // A failed load calls neither callback and leaves screen null.
                return;
            }

            screen = loaded;
            onLoaded?.Invoke(screen);

            // Already opened: onOpened fires right away, without another open call.
            if (screen.isOpened())
            {
                onOpened?.Invoke(screen);
                return;
            }

            screen.onOpened += solveOpened;
            screen.open();
        }

        void solveOpened(ScreenObject opened)
        {
            opened.onOpened -= solveOpened;
            onOpened?.Invoke(opened);
        }
    }
}
