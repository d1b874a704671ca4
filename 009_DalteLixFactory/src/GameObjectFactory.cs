/*
 * Pools MonoBehaviour components by instantiating copies of a prefab, which is passed in or loaded
 * from Resources by name. Dispose destroys the GameObjects of the pooled products.
 */
using System;
using UnityEngine;

namespace DalteLix.Factory
{
    public class GameObjectFactory<T> : Factory<T> where T : MonoBehaviour, IProduct
    {
        private T prefab;
        
        public GameObjectFactory(string prefabName) : this(Resources.Load<T>(prefabName)) { }

        public GameObjectFactory(T prefab)
        {
            this.prefab = prefab;
        }

        protected override T CreateProduct()
        {
            if (prefab == null)
            {
                // A missing prefab only fails here, when the first product is created, and not
                // when the factory is constructed.
                throw new NullReferenceException("The prefab should not be null.");
            }
            
            return UnityEngine.Object.Instantiate(prefab);
        }
        
        public override void Dispose()
        {
            // Only products waiting on the stack are destroyed, and products still in use are left
            // alone.
            foreach (var product in stack)
            {
                // Unity's == reports destroyed objects as null, so products already destroyed
                // elsewhere are skipped.
                if (product == null)
                {
                    continue;
                }

                try
                {
                    UnityEngine.Object.Destroy(product.gameObject);
                }
                catch (MissingReferenceException)
                {
                    
                }
            }
        }
    }
}
