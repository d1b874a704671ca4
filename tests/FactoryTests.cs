/*
 * Checks the pooling factories. ObjectFactory hands back recycled products, newest first, before
 * making new ones. GameObjectFactory clones its prefab, keeps handed-out clones when disposed, and
 * throws when its resource path loads nothing. Token and Pooled count Initialize calls so the
 * tests can see when a product is set up again.
 */
using System;
using DalteLix.Factory;
using UnityEngine;
using Xunit;

namespace DalteLix.Tests
{
    public class FactoryTests : EngineTest
    {
        public class Token : IProduct
        {
            public int initialized, recycled;

            public void Initialize() => initialized++;
            public void Recycle() => recycled++;
        }

        public class Pooled : MonoBehaviour, IProduct
        {
            public int initialized;

            public void Initialize() => initialized++;
            public void Recycle() => gameObject.SetActive(false);
        }

        [Fact]
        public void RecycledProductIsHandedOutFirst()
        {
            var factory = new ObjectFactory<Token>();
            Token a = factory.GetProduct();
            Token b = factory.GetProduct();

            factory.Recycle(a);
            factory.Recycle(b);
            // Recycling b a second time is ignored: its Recycle runs once, and it comes out of the
            // pool only once.
            factory.Recycle(b);

            Assert.Equal(1, b.recycled);
            // The pool hands out last in, first out: b, then a, then a new Token once the pool is
            // empty. Because a is initialized when first handed out and again when reused, its
            // count is 2.
            Assert.Same(b, factory.GetProduct());
            Assert.Same(a, factory.GetProduct());
            Assert.NotSame(a, factory.GetProduct());
            Assert.Equal(2, a.initialized);
        }

        [Fact]
        public void GameObjectFactoryClonesItsPrefab()
        {
            var prefab = new GameObject("pooled").AddComponent<Pooled>();
            var factory = new GameObjectFactory<Pooled>(prefab);

            // Two clones are stored ahead of time; handing one out initializes it once and names
            // it the way Instantiate does.
            factory.StoreProducts(2);
            Pooled product = factory.GetProduct();

            Assert.NotSame(prefab, product);
            Assert.Equal("pooled(Clone)", product.name);
            Assert.Equal(1, product.initialized);
            factory.Dispose();
            // After Dispose and one frame, the handed-out clone still exists and is the only
            // Pooled other than the prefab, so the stored clone that was never handed out is gone.
            UnityEngine.StandIn.Engine.Frame();
            Assert.True(product != null);
            Assert.Single(UnityEngine.Object.FindObjectsByType<Pooled>(FindObjectsInactive.Include, FindObjectsSortMode.None), p => p != prefab);
        }

        [Fact]
        public void MissingPrefabThrows()
        {
            var factory = new GameObjectFactory<Pooled>("nowhere/pooled");

            Assert.Throws<NullReferenceException>(() => factory.GetProduct());
        }
    }
}
