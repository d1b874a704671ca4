/*
 * Runs scene loading as a coroutine on a hidden object that survives scene changes. create builds
 * the runner, registers it in a shared list and starts process. process walks the groups in order,
 * starts one processTarget per target of a group, and waits for all of them before moving to the
 * next group. processTarget hands the work to SceneTargetLoader.load and reports each target
 * through onLoaded. When the last group is done, the runner leaves the list, passes every target
 * to onCompletion and destroys its object; isLoading reads the shared list so other loaders can
 * see a scene already on its way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace fwp.scenes
{
    /// <summary>
    /// Loads groups of scenes one group after the other; the scenes of a group load together.
    /// Completion comes on a later frame, after every target of every group.
    /// </summary>
    public class SceneLoaderRunner : MonoBehaviour
    {
        public class RunnerSettings
        {
            /// <summary>
            /// seconds between two groups
            /// </summary>
            public float delayEachGroup = 0f;

            /// <summary>
            /// seconds a loaded scene waits before its activation
            /// </summary>
            public float delay_scene_activation = 0f;
        }

        /// <summary>
        /// Every live runner, so isLoading can search across all of them; process removes its own
        /// runner before destroying it.
        /// </summary>
        static List<SceneLoaderRunner> runners = new List<SceneLoaderRunner>();

        /// <summary>
        /// The caller sets this right after create; process waits one frame before it can be read.
        /// </summary>
        public Action<SceneTargetLoader[]> onCompletion;

        List<SceneTargetLoader[]> groups;
        RunnerSettings settings;
        Action<SceneTargetLoader> onLoaded;

        public static SceneLoaderRunner create(List<SceneTargetLoader[]> groups, RunnerSettings settings, Action<SceneTargetLoader> onLoaded = null)
        {
            GameObject go = new GameObject("~scenes-runner");
            // Keeps the runner alive when a non-additive load replaces the scenes around it.
            DontDestroyOnLoad(go);

            SceneLoaderRunner runner = go.AddComponent<SceneLoaderRunner>();
            runner.groups = groups;
            // A null settings means no delays at all.
            runner.settings = settings ?? new RunnerSettings();
            runner.onLoaded = onLoaded;

            runners.Add(runner);
            runner.StartCoroutine(runner.process());
            return runner;
        }

        /// <summary>
        /// a runner is loading that scene right now
        /// </summary>
        public static bool isLoading(string sceneName)
        {
            // Destroyed runners compare equal to null in Unity, so they are dropped before the
            // scan.
            runners.RemoveAll(r => r == null);
            foreach (SceneLoaderRunner runner in runners)
            {
                foreach (SceneTargetLoader[] group in runner.groups)
                {
                    foreach (SceneTargetLoader target in group)
                    {
                        // Only targets inside their own async load count; a target waiting on
                        // someone else's load, or already done, does not.
                        if (target.IsLoading && target.name == sceneName)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        IEnumerator process()
        {
            // callers set onCompletion after create
            yield return null;

            List<SceneTargetLoader> all = new List<SceneTargetLoader>();
            for (int i = 0; i < groups.Count; i++)
            {
                // The delay only goes between groups, so the first group never waits: with 3
                // groups and 2 seconds, the runner waits twice, 4 seconds in all plus loading
                // time.
                if (i > 0 && settings.delayEachGroup > 0f)
                {
                    yield return new WaitForSeconds(settings.delayEachGroup);
                }

                List<Coroutine> routines = new List<Coroutine>();
                foreach (SceneTargetLoader target in groups[i])
                {
                    all.Add(target);
                    routines.Add(StartCoroutine(processTarget(target)));
                }
                // The targets of a group already run side by side; yielding on each routine in
                // turn just waits until the slowest one has finished.
                foreach (Coroutine routine in routines)
                {
                    yield return routine;
                }
            }

            runners.Remove(this);
            // Every target comes out in group order, the same order the groups were built in.
            onCompletion?.Invoke(all.ToArray());
            Destroy(gameObject);
        }

        IEnumerator processTarget(SceneTargetLoader target)
        {
            yield return target.load(settings.delay_scene_activation);
            // Also called when load gave up on a scene it could not start loading, so the target's
            // handle may still be the default scene.
            onLoaded?.Invoke(target);
        }
    }
}
