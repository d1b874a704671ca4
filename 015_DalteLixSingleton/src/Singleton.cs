/*
 * Lazily creates one shared T on first read of instance, and makes any later construction of T
 * through this base class throw.
 */
using System;

namespace DalteLix.Singleton
{
    public abstract class Singleton<T> where T : class, new()
    {
        static T _instance;

        private static T SetupInstance()
        {
            return Activator.CreateInstance<T>();
        }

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

        protected Singleton()
        {
            if (_instance != null)
            {
                throw new InvalidOperationException("An instance of " + typeof(T).Name +
                                                    " already exists.");
            }

            // Activator.CreateInstance runs this constructor, so _instance is already set here
            // before the getter assigns the same object again.
            _instance = this as T;
        }
    }
}
