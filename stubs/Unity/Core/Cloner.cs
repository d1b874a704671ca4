// Stand-in for the Unity engine's Instantiate: clones a hierarchy with its components and points its inner references at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_NeedsWalk = new Dictionary<Type, bool>();
        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Clone(Object original, Transform parent, bool setParent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || original.m_Destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if ((object)parent != null && parent.m_Destroyed)
            {
                parent = null;
            }
            GameObject srcRoot = original as GameObject;
            if ((object)srcRoot == null && original is Component comp)
            {
                srcRoot = comp.m_GameObject;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if ((object)srcRoot == null)
            {
                Object copy = original.ShallowCopy();
                copy.Register();
                copy.m_Name = original.m_Name + "(Clone)";
                map[original] = copy;
                Remap(copy, map);
                if (copy is ScriptableObject so)
                {
                    Engine.AwakeAsset(so);
                }
                return copy;
            }

            List<GameObject> clones = new List<GameObject>();
            GameObject root = CloneGameObject(srcRoot, map, clones);
            Transform src = srcRoot.m_Transform;
            Transform t = root.m_Transform;
            root.m_Name = srcRoot.m_Name + "(Clone)";
            foreach (GameObject g in clones)
            {
                foreach (Component c in g.m_Components)
                {
                    Remap(c, map);
                }
            }
            if (setParent && (object)parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
                root.m_SceneHandle = parent.root.m_GameObject.m_SceneHandle;
                if (position == null && worldPositionStays)
                {
                    t.position = src.position;
                    t.rotation = src.rotation;
                    t.localScale = Vector3.Scale(src.lossyScale, Inverse(parent.lossyScale));
                }
            }
            else if (position == null)
            {
                t.localPosition = src.position;
                t.localRotation = src.rotation;
            }
            if (position != null)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            Engine.RefreshActive(root);
            return (Object)map[original];
        }

        static Vector3 Inverse(Vector3 s) => new Vector3(s.x == 0f ? 0f : 1f / s.x, s.y == 0f ? 0f : 1f / s.y, s.z == 0f ? 0f : 1f / s.z);

        static GameObject CloneGameObject(GameObject src, Dictionary<object, object> map, List<GameObject> clones)
        {
            GameObject go = (GameObject)src.ShallowCopy();
            go.Register();
            go.m_LifeActive = false;
            go.m_IsAsset = false;
            go.m_DontDestroyOnLoad = false;
            go.m_SceneHandle = Engine.ActiveSceneHandle;
            go.m_Components = new List<Component>();
            map[src] = go;
            clones.Add(go);
            foreach (Component c in src.m_Components)
            {
                // The shallow copy carries every field, serialized or not; Unity copies only
                // serialized fields, so there private unmarked and NonSerialized fields start at
                // their initial values.
                Component copy = (Component)c.ShallowCopy();
                copy.Register();
                copy.m_GameObject = go;
                copy.m_Awoken = false;
                copy.m_EnableCalled = false;
                copy.m_Started = false;
                if (copy is MonoBehaviour mb)
                {
                    mb.m_Coroutines = null;
                    mb.m_DestroyCts = null;
                }
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            Transform t = (Transform)map[src.m_Transform];
            go.m_Transform = t;
            t.m_Parent = null;
            t.m_Children = new List<Transform>();
            foreach (Transform child in src.m_Transform.m_Children)
            {
                GameObject childClone = CloneGameObject(child.m_GameObject, map, clones);
                childClone.m_Transform.m_Parent = t;
                t.m_Children.Add(childClone.m_Transform);
            }
            return go;
        }

        static bool IsCoreType(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(GameObject);
        }

        static FieldInfo[] FieldsOf(Type type)
        {
            if (!s_Fields.TryGetValue(type, out FieldInfo[] fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && !IsCoreType(t); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (NeedsWalk(f.FieldType) || f.FieldType == typeof(object))
                        {
                            list.Add(f);
                        }
                    }
                }
                fields = list.ToArray();
                s_Fields[type] = fields;
            }
            return fields;
        }

        static bool NeedsWalk(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type.IsPointer || type == typeof(string) || typeof(Delegate).IsAssignableFrom(type))
            {
                return false;
            }
            if (!type.IsValueType)
            {
                return true;
            }
            if (s_NeedsWalk.TryGetValue(type, out bool needs))
            {
                return needs;
            }
            s_NeedsWalk[type] = false;
            needs = false;
            if (type.Assembly == typeof(Cloner).Assembly)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (NeedsWalk(f.FieldType))
                    {
                        needs = true;
                        break;
                    }
                }
            }
            s_NeedsWalk[type] = needs;
            return needs;
        }

        static bool IsSerialized(FieldInfo f)
        {
            return !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.IsDefined(typeof(SerializeReference), true));
        }

        static void Remap(object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in FieldsOf(target.GetType()))
            {
                object value = f.GetValue(target);
                // Object references in any field are pointed at clones, and lists and arrays are
                // copied whatever the field; the serialization flag only decides whether
                // Serializable classes are copied.
                object copy = CopyValue(value, map, IsSerialized(f));
                if (!ReferenceEquals(copy, value))
                {
                    f.SetValue(target, copy);
                }
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map, bool deep)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            }
            Type type = value.GetType();
            if (!NeedsWalk(type) && !(value is Array))
            {
                return value;
            }
            if (map.TryGetValue(value, out object done))
            {
                return done;
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                map[value] = copy;
                Type element = type.GetElementType();
                if (array.Rank == 1 && (NeedsWalk(element) || element == typeof(object)))
                {
                    for (int i = 0; i < copy.Length; i++)
                    {
                        copy.SetValue(CopyValue(copy.GetValue(i), map, deep), i);
                    }
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList source = (IList)value;
                IList copy = (IList)Activator.CreateInstance(type, source.Count);
                map[value] = copy;
                foreach (object item in source)
                {
                    copy.Add(CopyValue(item, map, deep));
                }
                return copy;
            }
            if (type.IsValueType)
            {
                object boxed = s_MemberwiseClone.Invoke(value, null);
                Remap(boxed, map);
                return boxed;
            }
            // Only Serializable classes from this assembly are copied; one from another assembly
            // stays shared by original and clone, whereas Unity copies a serializable class in a
            // serialized field whatever its assembly.
            if (deep && type.Assembly == typeof(Cloner).Assembly && type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = s_MemberwiseClone.Invoke(value, null);
                map[value] = copy;
                Remap(copy, map);
                return copy;
            }
            // Any other reference, such as a dictionary, is shared by original and clone; Unity
            // does not serialize such fields, so its clone starts from the field's initial value.
            return value;
        }
    }
}
