using System;
using System.Collections.Generic;
using UnityEngine;
using fwp.scenes;

namespace fwp.screens
{
    /// <summary>
    /// Every screen present; a screen is found by its scene name (screen-name, overlay-name), by
    /// the name after the prefix, or by its object name.
    /// </summary>
    public static class ScreensManager
    {
        static List<ScreenObject> screens = new List<ScreenObject>();

        public static void subScreen(ScreenObject screen)
        {
            if (!screens.Contains(screen))
            {
                screens.Add(screen);
            }
        }

        public static void unsubScreen(ScreenObject screen)
        {
            screens.Remove(screen);
        }

        /// <summary>
        /// empty name : first screen of that type ; screens whose scene is unloading are skipped
        /// </summary>
        public static T getScreen<T>(string screenName) where T : ScreenObject
        {
            screens.RemoveAll(s => s == null);
            foreach (ScreenObject screen in screens)
            {
                T res = screen as T;
                if (res == null)
                {
                    continue;
                }
                if (SceneUnloader.isUnloading(screen.gameObject.scene.name))
                {
                    continue;
                }
                if (string.IsNullOrEmpty(screenName) || matchName(screen, screenName))
                {
                    return res;
                }
            }
            return null;
        }

        static bool matchName(ScreenObject screen, string screenName)
        {
            string sceneName = screen.gameObject.scene.name ?? string.Empty;
            if (sceneName == screenName || sceneName.EndsWith("-" + screenName))
            {
                return true;
            }
            return screen.name == screenName;
        }

        /// <summary>
        /// loads the screen's scene when the screen is not present; onLoaded gets null when the
        /// scene holds no screen
        /// </summary>
        public static SceneLoaderRunner load(string screenName, Action<ScreenObject> onLoaded = null)
        {
            ScreenObject present = getScreen<ScreenObject>(screenName);
            if (present != null)
            {
                onLoaded?.Invoke(present);
                return null;
            }

            return SceneLoader.loadScene(screenName, target =>
            {
                ScreenObject screen = extractScreen(target);
                if (screen == null)
                {
                    Debug.LogError("screens : no screen in scene " + screenName);
                }
                onLoaded?.Invoke(screen);
            });
        }

        static ScreenObject extractScreen(SceneTargetLoader target)
        {
            if (target.handle.IsValid())
            {
                foreach (GameObject root in target.handle.GetRootGameObjects())
                {
                    ScreenObject screen = root.GetComponentInChildren<ScreenObject>(true);
                    if (screen != null)
                    {
                        return screen;
                    }
                }
            }
            return getScreen<ScreenObject>(target.name);
        }
    }
}
