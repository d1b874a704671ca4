// Stand-in for UnityEngine's PropertyName: a name compared by an id, as the engine's exposed references do.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct PropertyName : IEquatable<PropertyName>
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        static readonly List<string> s_Names = new List<string> { "" };

        internal int id;

        public PropertyName(string name)
        {
            name ??= "";
            lock (s_Ids)
            {
                if (name.Length == 0)
                {
                    id = 0;
                }
                else if (!s_Ids.TryGetValue(name, out id))
                {
                    id = s_Names.Count;
                    s_Names.Add(name);
                    s_Ids[name] = id;
                }
            }
        }

        public static implicit operator PropertyName(string name) => new PropertyName(name);

        public static bool operator ==(PropertyName lhs, PropertyName rhs) => lhs.id == rhs.id;

        public static bool operator !=(PropertyName lhs, PropertyName rhs) => lhs.id != rhs.id;

        public bool Equals(PropertyName other) => id == other.id;

        public override bool Equals(object other) => other is PropertyName p && p.id == id;

        public override int GetHashCode() => id;

        public override string ToString()
        {
            lock (s_Ids)
            {
                return s_Names[id] + ":" + id;
            }
        }
    }
}
