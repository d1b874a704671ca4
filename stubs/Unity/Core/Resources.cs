// Stand-in for UnityEngine's Resources: holds no assets but those a host or test registers; a missing asset loads as null, as in Unity.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        static string Key(string path) => (path ?? "").Replace('\\', '/').Trim('/');

        /// <summary>
        /// Unity's Resources has no such method; registering again under the same path, once its
        /// slashes are trimmed, replaces the earlier asset.
        /// </summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go)
            {
                if (!go.m_IsAsset)
                {
                    Engine.MakePrefab(go);
                }
            }
            else if ((object)asset != null)
            {
                Engine.s_Assets.Add(asset);
            }
            s_Assets[Key(path)] = asset;
        }

        static Object Match(Object asset, Type type)
        {
            if ((object)asset == null || asset.m_Destroyed)
            {
                return null;
            }
            if (type.IsInstanceOfType(asset))
            {
                return asset;
            }
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return null;
        }

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            return s_Assets.TryGetValue(Key(path), out Object asset) ? Match(asset, systemTypeInstance) : null;
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Key(path);
            List<T> list = new List<T>();
            foreach (KeyValuePair<string, Object> pair in s_Assets)
            {
                if (folder.Length == 0 || pair.Key == folder || pair.Key.StartsWith(folder + "/"))
                {
                    if (Match(pair.Value, typeof(T)) is T t)
                    {
                        list.Add(t);
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Unity unloads unreferenced assets in the background; this unloads nothing and returns an
        /// operation that is already complete.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }

        internal static void Reset()
        {
            s_Assets.Clear();
        }
    }
}
