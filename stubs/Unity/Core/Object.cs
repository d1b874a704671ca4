// Stand-in for UnityEngine's Object: a plain working replacement (null rule, Instantiate, Destroy, Find), written from the game's callers.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum FindObjectsSortMode
    {
        None = 0,
        InstanceID = 1
    }

    public enum FindObjectsInactive
    {
        Exclude = 0,
        Include = 1
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }

    public partial class Object
    {
        static int s_NextInstanceID;

        internal int m_InstanceID;
        internal string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_PendingDestroy;

        public Object()
        {
            Register();
        }

        internal void Register()
        {
            m_InstanceID = ++s_NextInstanceID;
            m_Destroyed = false;
            m_PendingDestroy = false;
            Engine.s_Objects.Add(this);
        }

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() => m_Name;

        internal virtual void SetName(string value)
        {
            m_Name = value ?? "";
        }

        public int GetInstanceID() => m_InstanceID;

        public override int GetHashCode() => m_InstanceID;

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if ((object)o == null && other != null)
            {
                return false;
            }
            return CompareBaseObjects(this, o);
        }

        public override string ToString()
        {
            return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        static bool CompareBaseObjects(Object lhs, Object rhs)
        {
            bool lhsNull = (object)lhs == null;
            bool rhsNull = (object)rhs == null;
            if (lhsNull && rhsNull)
            {
                return true;
            }
            if (rhsNull)
            {
                return lhs.m_Destroyed;
            }
            if (lhsNull)
            {
                return rhs.m_Destroyed;
            }
            return ReferenceEquals(lhs, rhs);
        }

        public static bool operator ==(Object x, Object y) => CompareBaseObjects(x, y);

        public static bool operator !=(Object x, Object y) => !CompareBaseObjects(x, y);

        public static implicit operator bool(Object exists) => !CompareBaseObjects(exists, null);

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, true, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Cloner.Clone(original, parent, true, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, false, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, true, false, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if ((object)obj == null || obj.m_Destroyed)
            {
                return;
            }
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed)
            {
                return;
            }
            Engine.DestroyNow(obj);
        }

        /// <summary>
        /// For a child object this marks its root instead, whereas Unity logs a warning and only
        /// accepts root GameObjects or components on them.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component c)
            {
                go = c.gameObject;
            }
            if ((object)go != null)
            {
                Transform root = go.transform.root;
                root.gameObject.m_DontDestroyOnLoad = true;
                root.gameObject.m_SceneHandle = Engine.DontDestroyOnLoadSceneHandle;
            }
        }

        static IEnumerable<Object> Search(Type type, bool includeInactive)
        {
            List<Object> all = Engine.s_Objects;
            for (int i = 0; i < all.Count; i++)
            {
                Object o = all[i];
                if ((object)o == null || o.m_Destroyed || !type.IsInstanceOfType(o))
                {
                    continue;
                }
                if (o is GameObject go)
                {
                    if (go.IsAssetObject || (!includeInactive && !go.activeInHierarchy))
                    {
                        continue;
                    }
                }
                else if (o is Component c)
                {
                    GameObject owner = c.m_GameObject;
                    if ((object)owner == null || owner.IsAssetObject || (!includeInactive && !owner.activeInHierarchy))
                    {
                        continue;
                    }
                }
                else if (Engine.IsAsset(o))
                {
                    continue;
                }
                yield return o;
            }
        }

        static Object First(Type type, bool includeInactive)
        {
            foreach (Object o in Search(type, includeInactive))
            {
                return o;
            }
            return null;
        }

        static T[] All<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            foreach (Object o in Search(typeof(T), includeInactive))
            {
                list.Add((T)(object)o);
            }
            return list.ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object => (T)First(typeof(T), false);

        public static Object FindObjectOfType(Type type) => First(type, false);

        public static T FindAnyObjectByType<T>() where T : Object => (T)First(typeof(T), false);

        public static T FindAnyObjectByType<T>(FindObjectsInactive findObjectsInactive) where T : Object
        {
            return (T)First(typeof(T), findObjectsInactive == FindObjectsInactive.Include);
        }

        public static T FindFirstObjectByType<T>() where T : Object => (T)First(typeof(T), false);

        public static T[] FindObjectsOfType<T>() where T : Object => All<T>(false);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => All<T>(includeInactive);

        /// <summary>
        /// In every FindObjectsByType overload here, sortMode is ignored and results follow the
        /// order of Engine.s_Objects, where Unity sorts by instance ID when given InstanceID.
        /// </summary>
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => All<T>(false);

        public static T[] FindObjectsByType<T>(FindObjectsInactive findObjectsInactive, FindObjectsSortMode sortMode) where T : Object
        {
            return All<T>(findObjectsInactive == FindObjectsInactive.Include);
        }

        public static Object[] FindObjectsByType(Type type, FindObjectsInactive findObjectsInactive, FindObjectsSortMode sortMode)
        {
            return new List<Object>(Search(type, findObjectsInactive == FindObjectsInactive.Include)).ToArray();
        }

    }
}
