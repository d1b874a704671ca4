using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace fwp.industries.facebook
{
    /// <summary>
    /// Registry of live objects. A group of a type holds every registered object of that type (its
    /// class, a base class or an interface), in the order they registered, and is kept up to date
    /// while objects register and unregister.
    /// </summary>
    public class Facebook
    {
        readonly List<IFacebook> all = new List<IFacebook>();
        readonly Dictionary<Type, IList> groups = new Dictionary<Type, IList>();

        /// <summary>
        /// An object registers once; registering it again changes nothing.
        /// </summary>
        public void Register(IFacebook instance)
        {
            if (instance == null || all.Contains(instance)) return;
            all.Add(instance);
            foreach (KeyValuePair<Type, IList> group in groups)
            {
                if (group.Key.IsInstanceOfType(instance)) group.Value.Add(instance);
            }
        }

        public void RemoveFromAllGroups(IFacebook instance)
        {
            if (!all.Remove(instance)) return;
            foreach (IList group in groups.Values)
            {
                group.Remove(instance);
            }
        }

        public List<T> GetGroupCopy<T>() where T : class
        {
            return new List<T>((List<T>)getGroup(typeof(T)));
        }

        /// <summary>
        /// A read-only view of the live group.
        /// </summary>
        public ReadOnlyCollection<T> GetGroup<T>() where T : class
        {
            return ((List<T>)getGroup(typeof(T))).AsReadOnly();
        }

        /// <summary>
        /// The live group, or null when no object of that type ever registered.
        /// </summary>
        public IReadOnlyList<object> GetGroup(Type type)
        {
            if (!groups.ContainsKey(type) && !all.Exists(type.IsInstanceOfType)) return null;
            return getGroup(type) as IReadOnlyList<object>;
        }

        IList getGroup(Type type)
        {
            if (!groups.TryGetValue(type, out IList group))
            {
                group = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
                foreach (IFacebook instance in all)
                {
                    if (type.IsInstanceOfType(instance)) group.Add(instance);
                }
                groups.Add(type, group);
            }
            return group;
        }
    }
}
