using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using fwp.industries.facebook;
using UnityEngine;
using Object = UnityEngine.Object;

namespace fwp.industries
{
    /// <summary>
    /// Products are made from the prefabs under Resources at getObjectPath(), one prefab per uid
    /// ("path/uid"). The factory keeps the products in use and the recycled ones; the products tell
    /// it when they come and go (inject, recycle, destroy), and a recycled product of the asked uid
    /// is handed out again before a new one is made.
    /// </summary>
    public abstract class FactoryResources<T> : IFactory where T : class
    {
        readonly List<T> actives = new List<T>();
        readonly List<T> inactives = new List<T>();

        protected abstract string getObjectPath();

        /// <summary>
        /// A product of that uid, in use or recycled, as it is; null when there is none.
        /// </summary>
        public T browse(string uid)
        {
            T candid = find(actives, uid);
            if (candid == null) candid = find(inactives, uid);
            return candid;
        }

        /// <summary>
        /// A recycled product of that uid is materialized again, otherwise a new one is made from
        /// its prefab; null (and logged) when the prefab is not there.
        /// </summary>
        public T extract(string uid)
        {
            T candid = find(inactives, uid);
            if (candid != null)
            {
                inactives.Remove(candid);
                actives.Add(candid);
                (candid as iFactoryObject)?.materialize();
                return candid;
            }
            return create(uid);
        }

        /// <summary>
        /// Same as extract, handed over at once.
        /// </summary>
        public async UniTask extractAsync(string uid, Action<T> onPresence)
        {
            onPresence?.Invoke(extract(uid));
        }

        /// <summary>
        /// Declares a product in use, one the factory did not make included.
        /// </summary>
        public void inject(T candid)
        {
            if (isDead(candid)) return;
            inactives.Remove(candid);
            if (!actives.Contains(candid)) actives.Add(candid);
        }

        /// <summary>
        /// Takes the product back, to be handed out again.
        /// </summary>
        public void recycle(T candid)
        {
            if (isDead(candid)) return;
            actives.Remove(candid);
            if (!inactives.Contains(candid)) inactives.Add(candid);
        }

        /// <summary>
        /// Every product in use is dematerialized and taken back.
        /// </summary>
        public void recycleAll()
        {
            foreach (T candid in actives.ToArray())
            {
                if (!isDead(candid)) (candid as iFactoryObject)?.dematerialize();
                recycle(candid);
            }
            actives.RemoveAll(isDead);
        }

        /// <summary>
        /// Forgets the product.
        /// </summary>
        public void destroy(T candid)
        {
            actives.Remove(candid);
            inactives.Remove(candid);
        }

        T create(string uid)
        {
            string path = getObjectPath() + "/" + uid;
            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                Debug.LogError(GetType().Name + " : no prefab at Resources/" + path);
                return null;
            }

            GameObject instance = Object.Instantiate(prefab);
            T candid = instance.GetComponent<T>();
            if (candid == null)
            {
                Debug.LogError(GetType().Name + " : prefab " + path + " has no " + typeof(T).Name);
                Object.Destroy(instance);
                return null;
            }

            if (!actives.Contains(candid)) actives.Add(candid);
            return candid;
        }

        static T find(List<T> list, string uid)
        {
            list.RemoveAll(isDead);
            foreach (T candid in list)
            {
                if (candid is iFactoryObject fo && fo.GetCandidateName() == uid) return candid;
            }
            return null;
        }

        static bool isDead(T candid)
        {
            return candid == null || (candid is Object o && o == null);
        }

        iFactoryObject IFactory.browse(string uid) => browse(uid) as iFactoryObject;

        UniTask IFactory.extractAsync(string uid, Action<iFactoryObject> onPresence)
        {
            return extractAsync(uid, candid => onPresence?.Invoke(candid as iFactoryObject));
        }

        void IFactory.inject(iFactoryObject candid) => inject(candid as T);
        void IFactory.recycle(iFactoryObject candid) => recycle(candid as T);
        void IFactory.destroy(iFactoryObject candid) => destroy(candid as T);
    }
}
