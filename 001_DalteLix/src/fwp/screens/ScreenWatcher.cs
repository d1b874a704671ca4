/*
 * Wraps one screen in a hidden watcher object that survives scene changes. spawn only stores the
 * request. Start, on a later frame, first closes the screen to close if it is not already closed
 * and waits for its onClosed; launch then asks ScreensManager to load the screen to open.
 * solveCreated subscribes to the screen's events and opens it. finish reports onClosed and
 * destroys the watcher at most once, whether the screen closed, failed to load or vanished.
 */
using System;
using UnityEngine;

namespace fwp.screens
{
    /// <summary>
    /// Follows one screen : loads and opens it, reports its creation, opening and closing, and is
    /// destroyed once the screen has closed (or could not be loaded).
    /// Callbacks start on the frame after create.
    /// </summary>
    public class ScreenWatcher : MonoBehaviour
    {
        public ScreenObject screen;

        string screenToClose;
        string screenToOpen;

        Action onCreated;
        Action onOpened;
        Action onClosed;

        bool created;
        bool done;

        public static ScreenWatcher create(string screenName, Action onCreated = null, Action onOpened = null, Action onClosed = null)
        {
            return spawn(null, screenName, onCreated, onOpened, onClosed);
        }

        /// <summary>
        /// closes the first screen, then opens the second one
        /// </summary>
        public static ScreenWatcher create(string screenToClose, string screenToOpen, Action onCreated = null)
        {
            return spawn(screenToClose, screenToOpen, onCreated, null, null);
        }

        static ScreenWatcher spawn(string screenToClose, string screenToOpen, Action onCreated, Action onOpened, Action onClosed)
        {
            GameObject go = new GameObject("~watcher-" + screenToOpen);
            DontDestroyOnLoad(go);

            ScreenWatcher watcher = go.AddComponent<ScreenWatcher>();
            watcher.screenToClose = screenToClose;
            watcher.screenToOpen = screenToOpen;
            watcher.onCreated = onCreated;
            watcher.onOpened = onOpened;
            watcher.onClosed = onClosed;
            return watcher;
        }

        void Start()
        {
            ScreenObject closing = string.IsNullOrEmpty(screenToClose) ? null : ScreensManager.getScreen<ScreenObject>(screenToClose);
            // A screen that is already closed or absent does not hold up the launch.
            if (closing != null && !closing.isClosed())
            {
                closing.onClosed += solvePreviousClosed;
                closing.close();
                return;
            }

            launch();
        }

        void solvePreviousClosed(ScreenObject previous)
        {
            // Unsubscribed so that a later closing of that screen does not launch again.
            previous.onClosed -= solvePreviousClosed;
            launch();
        }

        void launch()
        {
            ScreensManager.load(screenToOpen, solveCreated);
        }

        void solveCreated(ScreenObject target)
        {
            // A null result means the screen could not be loaded; the watcher still ends through
            // finish, so onClosed also reports this failure.
            if (target == null)
            {
                finish();
                return;
            }

            screen = target;
            created = true;
            // Subscribed before open, so the watcher ends whenever the screen closes, whoever
            // closes it.
            screen.onClosed += solveClosed;

            onCreated?.Invoke();

            // An already opened screen raises no new onOpened event, so it is reported here
            // directly.
            if (screen.isOpened())
            {
                onOpened?.Invoke();
                return;
            }

            screen.onOpened += solveOpened;
            screen.open();
        }

        void solveOpened(ScreenObject target)
        {
            target.onOpened -= solveOpened;
            onOpened?.Invoke();
        }

        void solveClosed(ScreenObject target)
        {
            target.onClosed -= solveClosed;
            finish();
        }

        void Update()
        {
            // screen destroyed without closing
            if (created && screen == null)
            {
                finish();
            }
        }

        void finish()
        {
            // finish can be reached from several paths; only the first one reports and destroys
            // the watcher.
            if (done)
            {
                return;
            }
            done = true;

            onClosed?.Invoke();
            Destroy(gameObject);
        }
    }
}
