// Stand-in for UnityEngine.SceneManagement's Scene: a handle onto a scene the stand-in's SceneManager made.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        SceneManager.SceneData Data => SceneManager.Find(m_Handle);

        public int handle => m_Handle;

        public string name => Data?.name;

        public string path => Data?.path;

        public int buildIndex => Data == null ? -1 : Data.buildIndex;

        public bool isLoaded => Data != null && Data.loaded;

        public bool IsValid() => Data != null && !Data.unloaded;

        public GameObject[] GetRootGameObjects()
        {
            if (!IsValid())
            {
                throw new ArgumentException("The scene is invalid.");
            }
            if (!isLoaded)
            {
                throw new ArgumentException("The scene is not loaded.");
            }
            List<GameObject> roots = SceneManager.Roots(m_Handle);
            return roots.ToArray();
        }

        public static bool operator ==(Scene lhs, Scene rhs) => lhs.m_Handle == rhs.m_Handle;

        public static bool operator !=(Scene lhs, Scene rhs) => lhs.m_Handle != rhs.m_Handle;

        public bool Equals(Scene other) => m_Handle == other.m_Handle;

        public override bool Equals(object other) => other is Scene s && s.m_Handle == m_Handle;

        public override int GetHashCode() => m_Handle;
    }
}
