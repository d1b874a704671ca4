using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace fwp.scenes
{
    public static class SceneLoader
    {
        /// <summary>
        /// loaded or loading ; a scene being unloaded is not present
        /// </summary>
        public static bool isScenePresent(string sceneName)
        {
            if (SceneUnloader.isUnloading(sceneName))
            {
                return false;
            }
            if (SceneLoaderRunner.isLoading(sceneName))
            {
                return true;
            }
            Scene scene = SceneManager.GetSceneByName(sceneName);
            return scene.IsValid() && scene.isLoaded;
        }

        /// <summary>
        /// additive; onLoaded is called on a later frame, with the scene, even when it was already
        /// present
        /// </summary>
        public static SceneLoaderRunner loadScene(string sceneName, Action<SceneTargetLoader> onLoaded = null)
        {
            List<SceneTargetLoader[]> groups = new List<SceneTargetLoader[]>();
            groups.Add(new SceneTargetLoader[] { new SceneTargetLoader(sceneName) });
            return SceneLoaderRunner.create(groups, null, onLoaded);
        }
    }
}
