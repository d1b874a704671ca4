/*
 * Unloads scenes by name and keeps a shared table of unloads in flight, keyed by scene name, which
 * the loaders check through isUnloading. unloadScenes either joins an ongoing operation or starts
 * a new one for each scene, and calls back once all of them have completed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace fwp.scenes
{
    public static class SceneUnloader
    {
        /// <summary>
        /// an unload lasts while its operation runs and its marker object lives
        /// </summary>
        class Unloading
        {
            public AsyncOperation async;
            public GameObject marker;
        }

        /// <summary>
        /// One entry per scene name; a newer unload of the same name replaces the entry, and each
        /// completion handler removes only the entry it created.
        /// </summary>
        static Dictionary<string, Unloading> unloadings = new Dictionary<string, Unloading>();

        public static bool isUnloading(string sceneName)
        {
            if (string.IsNullOrEmpty(sceneName))
            {
                return false;
            }
            if (!unloadings.TryGetValue(sceneName, out Unloading unloading))
            {
                return false;
            }
            // The marker is a Unity object, so once destroyed it reads as null and ends the unload
            // even if the entry is still there.
            return !unloading.async.isDone && unloading.marker != null;
        }

        public static void unloadScene(string sceneName, Action onUnloaded = null)
        {
            unloadScenes(new string[] { sceneName }, onUnloaded);
        }

        /// <summary>
        /// scenes not loaded are skipped; onCompletion once every scene is unloaded
        /// </summary>
        public static void unloadScenes(string[] sceneNames, Action onCompletion)
        {
            // Starts at 1 as a guard held by the loop itself and released by the final solveOne:
            // with two scenes, pending reaches 3, each completion lowers it, and the callback
            // fires only after the loop and both completions. With nothing to unload, the final
            // call takes 1 to 0 and calls onCompletion at once.
            int pending = 1;
            void solveOne()
            {
                pending--;
                if (pending == 0)
                {
                    onCompletion?.Invoke();
                }
            }

            foreach (string sceneName in sceneNames)
            {
                AsyncOperation async;
                if (isUnloading(sceneName))
                {
                    // An unload already running is joined, not started again.
                    async = unloadings[sceneName].async;
                }
                else
                {
                    Scene scene = SceneManager.GetSceneByName(sceneName);
                    if (!scene.IsValid() || !scene.isLoaded)
                    {
                        continue;
                    }

                    async = SceneManager.UnloadSceneAsync(scene);
                    if (async == null)
                    {
                        continue;
                    }

                    Unloading unloading = new Unloading { async = async, marker = new GameObject("~unloading-" + sceneName) };
                    // The marker must survive scene changes, since its lifetime is what
                    // isUnloading reads.
                    UnityEngine.Object.DontDestroyOnLoad(unloading.marker);
                    unloadings[sceneName] = unloading;

                    string nm = sceneName;
                    // Subscribed before the counting handler below, so the entry is already
                    // removed when onCompletion runs.
                    async.completed += op =>
                    {
                        UnityEngine.Object.Destroy(unloading.marker);
                        if (unloadings.TryGetValue(nm, out Unloading current) && current == unloading)
                        {
                            unloadings.Remove(nm);
                        }
                    };
                }

                pending++;
                async.completed += op => solveOne();
            }

            solveOne();
        }
    }
}
