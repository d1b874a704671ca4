/*
 * Gives a component type one shared instance: the instance getter reuses a T found in the loaded
 * scenes or builds a new GameObject for it, and Awake registers the first instance and keeps it
 * across scene loads.
 */
using UnityEngine;

namespace DalteLix.Singleton
{
    using Debug = UnityEngine.Debug;

    public abstract class SingletonMono<T> : MonoBehaviour where T : Component
    {
        private static T _instance;

        public static T instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = SetupInstance();
                }

                return _instance;
            }
        }

        static T SetupInstance()
        {
            T newInstance = FindAnyObjectByType<T>();
            if (newInstance != null)
            {
                return newInstance;
            }

            GameObject go = new("-" + typeof(T).Name);
            go.AddComponent<T>();

            // AddComponent runs the new component's Awake at once, which stores it in _instance,
            // so this returns that new component.
            return _instance;
        }

        protected virtual void Awake()
        {
            if (_instance != null && _instance != this)
            {
                Debug.LogError(" ? destroying multiple instance of " + this, this);
                Debug.LogError("existing:" + _instance, _instance);
                Debug.LogError("new:" + this, this);
                // Later copies are only logged and left unregistered; _instance keeps pointing at
                // the first one.
                return;
            }

            _instance = this as T;
            DontDestroyOnLoad(gameObject);
        }
    }
}
