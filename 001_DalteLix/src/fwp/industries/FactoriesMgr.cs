/*
 * Caches one factory per type and builds it with its parameterless constructor on the first
 * request. To find the factory for a product type, it scans the assembly once for concrete types
 * that derive from FactoryResources<T>. Engine.Resetting clears the cache, so later requests build
 * fresh factories. The list of scanned types survives the reset.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;

namespace fwp.industries
{
    /// <summary>
    /// One factory of each type, made at its first request.
    /// </summary>
    public static class FactoriesMgr
    {
        static readonly Dictionary<Type, IFactory> factories = new Dictionary<Type, IFactory>();
        /// <summary>
        /// Filled on the first candidate lookup and kept after that. Types loaded later are not
        /// seen.
        /// </summary>
        static Type[] factoryTypes;

        static FactoriesMgr()
        {
            // Only the cached instances are dropped. Callers that still hold an old factory keep
            // using it.
            Engine.Resetting += factories.Clear;
        }

        public static T getFactory<T>() where T : IFactory
        {
            return (T)getFactory(typeof(T));
        }

        static IFactory getFactory(Type factoryType)
        {
            if (!factories.TryGetValue(factoryType, out IFactory factory))
            {
                // The factory type needs a public parameterless constructor, or Activator throws
                // here.
                factory = (IFactory)Activator.CreateInstance(factoryType);
                factories.Add(factoryType, factory);
            }
            return factory;
        }

        /// <summary>
        /// The factory whose products the candidate type is (FactoryResources&lt;T&gt; with T
        /// assignable from it); null, logged, when there is none.
        /// </summary>
        public static IFactory getFactoryOfCandidateType(Type candidateType)
        {
            if (factoryTypes == null) factoryTypes = solveFactoryTypes();
            foreach (Type factoryType in factoryTypes)
            {
                // When more than one factory could take the candidate, the first match in scan
                // order wins.
                if (getProductType(factoryType).IsAssignableFrom(candidateType)) return getFactory(factoryType);
            }
            Debug.LogError("no factory for candidate type " + candidateType);
            return null;
        }

        /// <summary>
        /// Every product in use, of every factory made so far, is recycled.
        /// </summary>
        public static void recycleEverything()
        {
            // Walks a copy, so the dictionary can change during recycleAll without breaking the
            // loop.
            foreach (IFactory factory in new List<IFactory>(factories.Values))
            {
                factory.recycleAll();
            }
        }

        static Type[] solveFactoryTypes()
        {
            Type[] types;
            try
            {
                types = typeof(FactoriesMgr).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // If some types fail to load, the ones that did load are still scanned.
                types = Array.FindAll(e.Types, t => t != null);
            }
            // Abstract and open generic types are skipped because Activator cannot build them.
            return Array.FindAll(types, t => !t.IsAbstract && !t.ContainsGenericParameters && getProductType(t) != null);
        }

        static Type getProductType(Type factoryType)
        {
            for (Type t = factoryType; t != null; t = t.BaseType)
            {
                // Walks up the base classes, so a factory that derives indirectly from
                // FactoryResources<X> still yields X.
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(FactoryResources<>)) return t.GetGenericArguments()[0];
            }
            return null;
        }
    }
}
