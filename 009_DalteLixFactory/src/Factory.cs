/*
 * Keeps a pool of reusable products. GetProduct pops a stored product from the stack, or asks the
 * subclass's CreateProduct for a new one, then calls its Initialize and records it in inUse.
 * Recycle reverses this: it calls the product's Recycle, drops it from inUse and pushes it onto
 * the stack. StoreProducts fills the stack ahead of time.
 */
using System;
using System.Collections.Generic;

namespace DalteLix.Factory
{
    public abstract class Factory<T> : ICreator<T>, IRecycler<T>, IDisposable where T : class, IProduct
    {
        protected Stack<T> stack { get; private set; }
        readonly List<T> inUse = new List<T>();
        protected Factory()
        {
            stack = new Stack<T>();
        }

        /// <summary>
        /// Save the created objects to stack in advance.
        /// NOTE: New objects when it's called.
        /// </summary>
        public void StoreProducts(int count)
        {
            // Always creates count new objects, even if the stack already holds some, and each is
            // recycled before it goes onto the stack; zero or a negative count does nothing.
            for (int i = 0; i < count; i++)
            {
                Recycle(CreateProduct());
            }
        }

        public virtual T GetProduct()
        {
            T product;
            // A null result leads to another pop or create, so the loop repeats until
            // CreateProduct returns a non-null product.
            do
            {
                var productOrNull = GetOrCreateProduct();
                product = productOrNull;
            } while (product == null);

            product.Initialize();
            inUse.Add(product);
            return product;
        }
        T GetOrCreateProduct()
        {
            if (stack.Count != 0)
            {
                return stack.Pop();
            }
            return CreateProduct();
        }
        
        public void RecycleAll()
        {
            // Iterates over a copy because Recycle removes items from inUse, and changing a List
            // while enumerating it throws InvalidOperationException.
            foreach (var product in inUse.ToArray())
            {
                Recycle(product);
            }
        }

        /// <summary> Don't call this function in foreach loop. </summary>
        public virtual void Recycle(T product)
        {
            // Ignoring products already on the stack stops a double Recycle from storing the same
            // object twice, so GetProduct never hands it out twice.
            if (product == null || stack.Contains(product))
            {
                return;
            }

            product.Recycle();
            inUse.Remove(product);
            stack.Push(product);
        }

        public virtual void Dispose()
        {
            
        }
        
        protected abstract T CreateProduct();
    }
}
