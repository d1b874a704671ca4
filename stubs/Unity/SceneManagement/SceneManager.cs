// Stand-in for UnityEngine.SceneManagement's SceneManager: there are no scene files; it knows the start scene and the scenes loaded since, which load empty unless the host lays them out (SetSceneSetup).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            internal int handle;
            internal string name;
            internal string path;
            internal int buildIndex = -1;
            internal bool loaded;
            internal bool unloading;
            internal bool unloaded;
        }

        sealed class Setup
        {
            internal string path;
            internal Action<Scene> layOut;
            internal int buildIndex;
        }

        const string DefaultStartPath = "Assets/Scenes/Start.unity";

        static readonly Dictionary<int, SceneData> s_All = new Dictionary<int, SceneData>();
        static readonly List<SceneData> s_Scenes = new List<SceneData>();
        static readonly List<Setup> s_Setups = new List<Setup>();
        static int s_NextHandle;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene> sceneUnloaded;

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        static SceneManager()
        {
            Reset();
        }

        internal static void Reset()
        {
            s_All.Clear();
            s_Scenes.Clear();
            s_Setups.Clear();
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
            s_NextHandle = Engine.StartSceneHandle + 1;
            s_All[Engine.DontDestroyOnLoadSceneHandle] = new SceneData { handle = Engine.DontDestroyOnLoadSceneHandle, name = "DontDestroyOnLoad", path = "", loaded = true };
            SceneData start = new SceneData { handle = Engine.StartSceneHandle, buildIndex = 0, loaded = true };
            Name(start, DefaultStartPath);
            s_All[start.handle] = start;
            s_Scenes.Add(start);
        }

        // Host hooks

        public static void SetStartScene(string path)
        {
            Name(s_All[Engine.StartSceneHandle], path);
        }

        public static void SetSceneSetup(string path, Action<Scene> layOut, int buildIndex = -1)
        {
            SceneData named = new SceneData();
            Name(named, path);
            s_Setups.RemoveAll(s => s.path == named.path);
            s_Setups.Add(new Setup { path = named.path, layOut = layOut, buildIndex = buildIndex });
        }

        // The build's scene list: the start scene, then the scenes the host sets up, by build index
        // and then in the order they were set up.
        internal static List<string> BuildScenePaths()
        {
            List<string> paths = new List<string> { s_All[Engine.StartSceneHandle].path };
            List<Setup> setups = new List<Setup>(s_Setups);
            setups.Sort((a, b) => (a.buildIndex < 0 ? int.MaxValue : a.buildIndex).CompareTo(b.buildIndex < 0 ? int.MaxValue : b.buildIndex));
            foreach (Setup setup in setups)
            {
                if (!paths.Contains(setup.path))
                {
                    paths.Add(setup.path);
                }
            }
            return paths;
        }

        /// <summary>
        /// Unity reads this count from the build settings; here it counts the start scene plus each
        /// scene set up through SetSceneSetup, one per distinct path.
        /// </summary>
        public static int sceneCountInBuildSettings => BuildScenePaths().Count;

        // Queries

        internal static SceneData Find(int handle) => s_All.TryGetValue(handle, out SceneData data) ? data : null;

        internal static List<GameObject> Roots(int handle)
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (Object o in Engine.s_Objects)
            {
                if (o is GameObject go && !go.m_Destroyed && !go.m_IsAsset && (object)go.m_Transform.m_Parent == null && go.m_SceneHandle == handle)
                {
                    roots.Add(go);
                }
            }
            return roots;
        }

        public static int sceneCount => s_Scenes.Count;

        public static int loadedSceneCount => s_Scenes.FindAll(s => s.loaded).Count;

        public static Scene GetActiveScene() => new Scene(Engine.ActiveSceneHandle);

        public static Scene GetSceneAt(int index)
        {
            if (index < 0 || index >= s_Scenes.Count)
            {
                throw new ArgumentException("Invalid index: " + index);
            }
            return new Scene(s_Scenes[index].handle);
        }

        public static Scene GetSceneByName(string name)
        {
            SceneData data = string.IsNullOrEmpty(name) ? null : s_Scenes.Find(s => Matches(s.path, name));
            return data == null ? default : new Scene(data.handle);
        }

        public static bool SetActiveScene(Scene scene)
        {
            SceneData data = Find(scene.handle);
            if (data == null || data.unloaded)
            {
                throw new ArgumentException("SceneManager.SetActiveScene failed; invalid scene");
            }
            if (!data.loaded || data.handle == Engine.DontDestroyOnLoadSceneHandle)
            {
                return false;
            }
            if (data.handle != Engine.ActiveSceneHandle)
            {
                Scene previous = GetActiveScene();
                Engine.ActiveSceneHandle = data.handle;
                Raise(activeSceneChanged, h => h(previous, scene));
            }
            return true;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go == null)
            {
                throw new ArgumentException("The GameObject is null.");
            }
            if (!scene.IsValid() || !scene.isLoaded)
            {
                throw new ArgumentException("The scene is invalid or not loaded.");
            }
            if ((object)go.m_Transform.m_Parent != null)
            {
                throw new ArgumentException("Gameobject is not a root in a scene");
            }
            go.m_SceneHandle = scene.handle;
            go.m_DontDestroyOnLoad = scene.handle == Engine.DontDestroyOnLoadSceneHandle;
        }

        // Loading

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadSceneAsync(sceneName, mode);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadSceneAsync(sceneBuildIndex, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (string.IsNullOrEmpty(sceneName))
            {
                Debug.LogError("Cannot load scene: Invalid scene name (empty string) and invalid build index -1");
                return null;
            }
            Setup setup = s_Setups.Find(s => Matches(s.path, sceneName));
            if (setup != null)
            {
                return Load(setup.path, setup.buildIndex, setup.layOut, mode);
            }
            string start = s_All[Engine.StartSceneHandle].path;
            // A name that matches neither a setup nor the start scene still loads here, as an
            // empty scene with build index -1; Unity logs an error and loads nothing for a scene
            // not in the build settings.
            return Matches(start, sceneName) ? Load(start, 0, null, mode) : Load(sceneName, -1, null, mode);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Setup setup = s_Setups.Find(s => s.buildIndex == sceneBuildIndex);
            if (setup != null)
            {
                return Load(setup.path, sceneBuildIndex, setup.layOut, mode);
            }
            if (sceneBuildIndex == 0)
            {
                string start = s_All[Engine.StartSceneHandle].path;
                return Load(start, 0, s_Setups.Find(s => s.path == start)?.layOut, mode);
            }
            Debug.LogError("Scene with build index: " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.\nTo add a scene to the build settings use the menu File->Build Settings...");
            return null;
        }

        static AsyncOperation Load(string path, int buildIndex, Action<Scene> layOut, LoadSceneMode mode)
        {
            SceneData data = new SceneData { handle = s_NextHandle++, buildIndex = buildIndex };
            Name(data, path);
            s_All[data.handle] = data;
            s_Scenes.Add(data);
            AsyncOperation op = new AsyncOperation();
            int frame = Time.frameCount;
            Engine.AddLoopAction(() =>
            {
                if (Time.frameCount <= frame)
                {
                    return true;
                }
                if (!op.allowSceneActivation)
                {
                    op.progress = 0.9f;
                    return true;
                }
                if (!data.unloaded)
                {
                    Finish(data, layOut, mode);
                }
                op.Complete();
                return false;
            });
            return op;
        }

        static void Finish(SceneData data, Action<Scene> layOut, LoadSceneMode mode)
        {
            Scene scene = new Scene(data.handle);
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData other in s_Scenes.ToArray())
                {
                    if (other != data && other.loaded)
                    {
                        Unload(other, false);
                    }
                }
            }
            Scene previous = GetActiveScene();
            Engine.ActiveSceneHandle = data.handle;
            try
            {
                // The scene's objects come only from this host callback, which runs while the new
                // scene is the active one so that objects it creates land in it; Unity reads them
                // from the scene file instead. An exception thrown by the callback is logged, and
                // the load still finishes.
                layOut?.Invoke(scene);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            data.loaded = true;
            if (mode == LoadSceneMode.Single)
            {
                Time.MarkLevelLoaded();
                Raise(activeSceneChanged, h => h(previous, scene));
            }
            else
            {
                Engine.ActiveSceneHandle = previous.handle;
            }
            Raise(sceneLoaded, h => h(scene, mode));
        }

        // Unloading

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            SceneData data = Find(scene.handle);
            if (data == null || data.unloaded || data.handle == Engine.DontDestroyOnLoadSceneHandle)
            {
                throw new ArgumentException("Scene to unload is invalid");
            }
            if (data.unloading)
            {
                return null;
            }
            if (data.loaded && s_Scenes.FindAll(s => s.loaded && !s.unloading).Count <= 1)
            {
                Debug.LogWarning("Unloading the last loaded scene " + data.path + "(build index: " + data.buildIndex + "), is not supported. Please use SceneManager.LoadScene()/EditorSceneManager.OpenScene() to switch to another scene.");
                return null;
            }
            data.unloading = true;
            AsyncOperation op = new AsyncOperation();
            int frame = Time.frameCount;
            Engine.AddLoopAction(() =>
            {
                if (Time.frameCount <= frame)
                {
                    return true;
                }
                if (!data.unloaded)
                {
                    Unload(data, true);
                }
                op.Complete();
                return false;
            });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            SceneData data = s_Scenes.Find(s => s.buildIndex == sceneBuildIndex);
            return UnloadSceneAsync(data == null ? default : new Scene(data.handle));
        }

        static void Unload(SceneData data, bool pickActive)
        {
            s_Scenes.Remove(data);
            foreach (GameObject go in Roots(data.handle))
            {
                Engine.DestroyNow(go);
            }
            data.loaded = false;
            data.unloaded = true;
            Scene scene = new Scene(data.handle);
            if (pickActive && Engine.ActiveSceneHandle == data.handle)
            {
                SceneData next = s_Scenes.Find(s => s.loaded);
                if (next != null)
                {
                    Engine.ActiveSceneHandle = next.handle;
                    Scene now = new Scene(next.handle);
                    Raise(activeSceneChanged, h => h(scene, now));
                }
            }
            Raise(sceneUnloaded, h => h(scene));
        }

        // Helpers

        static void Name(SceneData data, string path)
        {
            // Paths here are built from the requested string rather than taken from a scene asset
            // as in Unity: "Level1" becomes "Assets/Level1.unity" with name "Level1", while
            // "Maps/Level1" keeps its own folder and becomes "Maps/Level1.unity".
            string p = path.Replace('\\', '/');
            if (!p.EndsWith(".unity", StringComparison.OrdinalIgnoreCase))
            {
                p = (p.Contains("/") ? p : "Assets/" + p) + ".unity";
            }
            data.path = p;
            data.name = Path.GetFileNameWithoutExtension(p);
        }

        static bool Matches(string path, string request)
        {
            string r = request.Replace('\\', '/');
            if (r.EndsWith(".unity", StringComparison.OrdinalIgnoreCase))
            {
                r = r.Substring(0, r.Length - 6);
            }
            string p = path.EndsWith(".unity", StringComparison.OrdinalIgnoreCase) ? path.Substring(0, path.Length - 6) : path;
            return string.Equals(p, r, StringComparison.OrdinalIgnoreCase) || p.EndsWith("/" + r, StringComparison.OrdinalIgnoreCase);
        }

        static void Raise<T>(T handlers, Action<T> call) where T : Delegate
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Delegate d in handlers.GetInvocationList())
            {
                try
                {
                    call((T)d);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex)
        {
            List<string> paths = SceneManager.BuildScenePaths();
            return buildIndex >= 0 && buildIndex < paths.Count ? paths[buildIndex] : string.Empty;
        }
    }
}
