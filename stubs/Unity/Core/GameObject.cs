// Stand-in for UnityEngine's GameObject: a plain working replacement (components, hierarchy, active state, tags, Find), written from the game's callers.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_LifeActive;
        internal bool m_IsAsset;
        internal bool m_DontDestroyOnLoad;
        internal int m_SceneHandle;
        string m_Tag = "Untagged";
        int m_Layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            m_Name = name ?? "";
            m_SceneHandle = Engine.ActiveSceneHandle;
            Transform t = new Transform();
            t.m_GameObject = this;
            m_Transform = t;
            m_Components.Add(t);
            m_LifeActive = true;
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            if (components != null)
            {
                foreach (Type type in components)
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform => m_Transform;

        public GameObject gameObject => this;

        public Scene scene
        {
            get
            {
                GameObject root = m_Transform.root.m_GameObject;
                return root.m_IsAsset ? default : new Scene(root.m_SceneHandle);
            }
        }

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (GameObject go = this; (object)go != null; go = go.ParentObject)
                {
                    if (!go.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        internal GameObject ParentObject
        {
            get
            {
                Transform p = m_Transform.m_Parent;
                return (object)p == null ? null : p.m_GameObject;
            }
        }

        internal bool IsAssetObject
        {
            get
            {
                Transform t = m_Transform;
                while ((object)t.m_Parent != null)
                {
                    t = t.m_Parent;
                }
                return t.m_GameObject.m_IsAsset;
            }
        }

        internal bool ComputeLifeActive()
        {
            if (!m_ActiveSelf || m_Destroyed || m_PendingDestroy)
            {
                return false;
            }
            GameObject parent = ParentObject;
            return (object)parent == null ? !m_IsAsset : parent.m_LifeActive;
        }

        public string tag
        {
            get { return m_Tag; }
            // Any string is stored here, and a null or empty value becomes "Untagged"; Unity
            // instead throws when the tag is not defined in its tag list.
            set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool CompareTag(string tag) => m_Tag == tag;

        public int layer
        {
            get { return m_Layer; }
            // Any int is stored here, while Unity only takes layers 0 to 31 and logs an error for
            // other values.
            set { m_Layer = value; }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            m_ActiveSelf = value;
            Engine.RefreshActive(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType.IsInstanceOfType(m_Transform))
                {
                    return m_Transform;
                }
                Transform replacement = (Transform)Activator.CreateInstance(componentType, true);
                replacement.m_GameObject = this;
                m_Transform.ReplaceWith(replacement);
                return replacement;
            }
            if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            // Only m_Type0 of each RequireComponent is checked and added here, whereas Unity adds
            // every type the attribute names (up to three).
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (rc.m_Type0 != null && (object)GetComponent(rc.m_Type0) == null)
                {
                    AddComponent(rc.m_Type0);
                }
            }
            // No DisallowMultipleComponent check is made here, so a second copy of such a
            // component is added, where Unity refuses to add it.
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (m_LifeActive)
            {
                Engine.Activate(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        internal Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return null;
            }
            Component c = GetComponent(type);
            if ((object)c != null)
            {
                return c;
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                c = child.m_GameObject.GetComponentInChildren(type, includeInactive);
                if ((object)c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(includeInactive, list);
            return list.ToArray();
        }

        void CollectInChildren<T>(bool includeInactive, List<T> results)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in m_Components)
            {
                if (c is T t)
                {
                    results.Add(t);
                }
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                child.m_GameObject.CollectInChildren(includeInactive, results);
            }
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInParent(typeof(T), includeInactive);
        }

        internal Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (GameObject go = this; (object)go != null; go = go.ParentObject)
            {
                if (includeInactive || go.activeInHierarchy)
                {
                    Component c = go.GetComponent(type);
                    if ((object)c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            for (GameObject go = this; (object)go != null; go = go.ParentObject)
            {
                if (includeInactive || go.activeInHierarchy)
                {
                    foreach (Component c in go.m_Components)
                    {
                        if (c is T t)
                        {
                            list.Add(t);
                        }
                    }
                }
            }
            return list.ToArray();
        }

        static IEnumerable<GameObject> SceneObjects()
        {
            List<Object> all = Engine.s_Objects;
            for (int i = 0; i < all.Count; i++)
            {
                if (all[i] is GameObject go && !go.m_Destroyed && !go.IsAssetObject)
                {
                    yield return go;
                }
            }
        }

        public static GameObject Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in SceneObjects())
            {
                if (go.name != parts[0] || (rooted && (object)go.m_Transform.m_Parent != null))
                {
                    continue;
                }
                Transform t = go.m_Transform;
                for (int i = 1; i < parts.Length && (object)t != null; i++)
                {
                    t = t.Find(parts[i]);
                }
                if ((object)t != null && t.m_GameObject.activeInHierarchy)
                {
                    return t.m_GameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// An undefined tag just finds no match and gives null here, unlike Unity, which throws for
        /// a tag that is not defined; the same holds for FindGameObjectsWithTag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (go.m_Tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in SceneObjects())
            {
                if (go.m_Tag == tag && go.activeInHierarchy)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }
    }
}
