using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace DalteLix.Builder
{
    using Debug = UnityEngine.Debug;

    /// <summary>
    /// Assembles a product from a blank root and prefab parts found under the builder's resources
    /// folder; Disassemble destroys the parts and hands the root back.
    /// </summary>
    public abstract class Builder<T> where T : Component
    {
        protected T product;

        private readonly Dictionary<T, List<GameObject>> parts = new Dictionary<T, List<GameObject>>();

        protected void Init()
        {
            product = CreateBlankProduct();
        }

        public T Get()
        {
            return product;
        }

        /// <summary>
        /// A prefab that is not there gives null, so the part is left out.
        /// </summary>
        protected GameObject AddGameObjectOfType(string path)
        {
            string fullPath = Path.Combine(GetRessourcesFolder(), path);
            GameObject prefab = Resources.Load<GameObject>(fullPath);
            if (prefab == null)
            {
                Debug.LogWarning("no prefab at Resources/" + fullPath);
                return null;
            }

            GameObject instance = Object.Instantiate(prefab, product.transform);
            if (!parts.TryGetValue(product, out List<GameObject> list))
            {
                list = new List<GameObject>();
                parts[product] = list;
            }
            list.Add(instance);
            return instance;
        }

        public void Disassemble(T product)
        {
            if (parts.TryGetValue(product, out List<GameObject> list))
            {
                foreach (GameObject part in list)
                {
                    if (part != null)
                    {
                        Object.Destroy(part);
                    }
                }
                parts.Remove(product);
            }
            RecycleRootProduct(product);
        }

        protected abstract T CreateBlankProduct();
        protected abstract string GetRessourcesFolder();
        protected abstract void RecycleRootProduct(T product);
    }
}
