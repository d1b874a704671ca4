using System;

namespace fwp.screens
{
    /// <summary>
    /// One call to open a screen : loads it if needed, then opens it. onLoaded comes once the screen
    /// has built its content in reactBeforeOpening, before reactAfterOpening, so it may choose what
    /// the screen selects when it has opened.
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

            ScreensManager.load(screenName, solveLoaded);
        }

        void solveLoaded(ScreenObject loaded)
        {
            if (loaded == null)
            {
                return;
            }

            screen = loaded;

            if (screen.isOpened())
            {
                onLoaded?.Invoke(screen);
                onOpened?.Invoke(screen);
                return;
            }

            screen.onOpening += solveOpening;
            screen.onOpened += solveOpened;
            screen.open();
        }

        void solveOpening(ScreenObject opening)
        {
            opening.onOpening -= solveOpening;
            onLoaded?.Invoke(opening);
        }

        void solveOpened(ScreenObject opened)
        {
            opened.onOpened -= solveOpened;
            onOpened?.Invoke(opened);
        }
    }
}
