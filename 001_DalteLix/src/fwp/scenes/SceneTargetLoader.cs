/*
 * Loads one scene additively, or waits on a load or unload already under way, then records the
 * resulting scene in handle; a runner drives load as a coroutine.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace fwp.scenes
{
    /// <summary>
    /// One scene to load, and its scene once loaded.
    /// A scene already present (or loading elsewhere) is not loaded twice : the target waits for it.
    /// </summary>
    [Serializable]
    public class SceneTargetLoader
    {
        public string name;
        public Scene handle;

        public bool IsLoading { get; private set; }

        public SceneTargetLoader(string name)
        {
            this.name = name;
        }

        public IEnumerator load(float delayActivation)
        {
            // A scene being unloaded must finish leaving first, otherwise it would look present
            // and be waited on instead of reloaded.
            yield return new WaitWhile(() => SceneUnloader.isUnloading(name));

            if (SceneLoader.isScenePresent(name))
            {
                // Also stops when the scene is no longer present, for example when its other load
                // gets unloaded, so the wait cannot hang.
                yield return new WaitUntil(() => SceneManager.GetSceneByName(name).isLoaded || !SceneLoader.isScenePresent(name));
            }
            else
            {
                AsyncOperation async = SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);
                if (async == null)
                {
                    Debug.LogError("scenes : can't load " + name);
                    yield break;
                }

                IsLoading = true;
                // Holding activation: Unity stops an async load at progress 0.9 while
                // allowSceneActivation is false, so the wait ends there, and the delay runs before
                // activation is allowed.
                if (delayActivation > 0f)
                {
                    async.allowSceneActivation = false;
                    yield return new WaitUntil(() => async.isDone || async.progress >= .9f);
                    yield return new WaitForSeconds(delayActivation);
                    async.allowSceneActivation = true;
                }
                yield return new WaitUntil(() => async.isDone);
                IsLoading = false;
            }

            handle = SceneManager.GetSceneByName(name);
        }
    }
}
