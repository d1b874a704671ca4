using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace fwp.scenes
{
    /// <summary>
    /// The scenes of one uid : its layers (build scenes named uid or uid_xxx) and the statics that
    /// must be present with them. Unloading the profil unloads its layers only.
    /// </summary>
    public class SceneProfil
    {
        public class Layer
        {
            public string Name;
            public string Path;

            /// <summary>
            /// loading group, lowest first
            /// </summary>
            public int Order;
        }

        public string label;

        public List<Layer> layers = new List<Layer>();
        public List<string> statics = new List<string>();

        bool ordered;

        public bool HasLayers => layers != null && layers.Count > 0;

        public SceneProfil(string uid)
        {
            label = uid;

            solveLayers(uid, getBuildScenesPaths());
            solveStatics();
        }

        static string[] getBuildScenesPaths()
        {
            string[] paths = new string[SceneManager.sceneCountInBuildSettings];
            for (int i = 0; i < paths.Length; i++)
            {
                paths[i] = SceneUtility.GetScenePathByBuildIndex(i);
            }
            return paths;
        }

        protected virtual void solveLayers(string categoryUid, string[] paths)
        {
            layers.Clear();
            if (string.IsNullOrEmpty(categoryUid))
            {
                return;
            }

            foreach (string path in paths)
            {
                string sceneName = System.IO.Path.GetFileNameWithoutExtension(path);
                if (sceneName == categoryUid || sceneName.StartsWith(categoryUid + "_"))
                {
                    layers.Add(new Layer { Name = sceneName, Path = path });
                }
            }
        }

        public virtual void solveStatics()
        {
            statics.Clear();
        }

        /// <summary>
        /// a layer takes the weight of the first pattern its name contains, a layer matching none
        /// comes after all; the order of equal weights is kept
        /// </summary>
        protected void sortByPattern(string[] patterns, int[] weights)
        {
            int last = weights.Length > 0 ? weights.Max() + 1 : 0;
            foreach (Layer layer in layers)
            {
                layer.Order = last;
                for (int i = 0; i < patterns.Length && i < weights.Length; i++)
                {
                    if (layer.Name.Contains(patterns[i]))
                    {
                        layer.Order = weights[i];
                        break;
                    }
                }
            }

            List<Layer> sorted = layers.OrderBy(l => l.Order).ToList();
            layers.Clear();
            layers.AddRange(sorted);
        }

        /// <summary>
        /// layers load by groups of same order instead of all together
        /// </summary>
        protected void optinLayersOrdered()
        {
            ordered = true;
        }

        protected virtual SceneLoaderRunner.RunnerSettings GetLoadSettings()
        {
            return new SceneLoaderRunner.RunnerSettings();
        }

        /// <summary>
        /// editor only : seconds added between groups
        /// </summary>
        protected virtual float ed_getDebugLoadDelay()
        {
            return 0f;
        }

        /// <summary>
        /// the layer named as the uid, or the first layer
        /// </summary>
        public Scene? extractMainScene()
        {
            if (!HasLayers)
            {
                return null;
            }

            Layer main = layers.FirstOrDefault(l => l.Name == label) ?? layers[0];
            return SceneManager.GetSceneByName(main.Name);
        }

        public string[] SelectLayersNames(string pattern)
        {
            return layers.Where(l => l.Name.Contains(pattern)).Select(l => l.Name).ToArray();
        }

        /// <summary>
        /// some layers match and all of them are loaded
        /// </summary>
        public bool isSpecificLayersLoaded(string pattern)
        {
            string[] names = SelectLayersNames(pattern);
            if (names.Length <= 0)
            {
                return false;
            }
            return names.All(n => SceneManager.GetSceneByName(n).isLoaded);
        }

        /// <summary>
        /// statics come with the first group
        /// </summary>
        public void runtimeLoadProfil(Action<SceneProfil> onLoaded)
        {
            List<SceneTargetLoader[]> groups = new List<SceneTargetLoader[]>();
            if (ordered)
            {
                foreach (var group in layers.GroupBy(l => l.Order).OrderBy(g => g.Key))
                {
                    groups.Add(group.Select(l => new SceneTargetLoader(l.Name)).ToArray());
                }
            }
            else
            {
                groups.Add(layers.Select(l => new SceneTargetLoader(l.Name)).ToArray());
            }

            SceneTargetLoader[] firsts = statics.Select(s => new SceneTargetLoader(s)).ToArray();
            if (groups.Count > 0)
            {
                groups[0] = firsts.Concat(groups[0]).ToArray();
            }
            else
            {
                groups.Add(firsts);
            }

            SceneLoaderRunner.RunnerSettings settings = GetLoadSettings();
            if (Application.isEditor)
            {
                settings.delayEachGroup += ed_getDebugLoadDelay();
            }

            SceneLoaderRunner runner = SceneLoaderRunner.create(groups, settings);
            runner.onCompletion = targets => onLoaded?.Invoke(this);
        }

        public void runtimeUnloadProfil(Action onCompletion)
        {
            SceneUnloader.unloadScenes(layers.Select(l => l.Name).ToArray(), onCompletion);
        }

        public void runtimeUnloadSpecifics(string[] layerNames, Action onCompletion)
        {
            SceneUnloader.unloadScenes(layerNames, onCompletion);
        }

        public virtual string stringify()
        {
            return label + " layers x" + layers.Count + " statics x" + statics.Count + " ";
        }
    }
}
