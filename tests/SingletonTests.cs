/*
 * Checks the two singleton bases. A plain Singleton hands out one shared instance and throws when
 * a second one is constructed. A SingletonMono creates its own game object on first access, or
 * takes a component already placed in the scene, and keeps that first instance when another is
 * added.
 */
using System;
using DalteLix.Singleton;
using UnityEngine;
using Xunit;

namespace DalteLix.Tests
{
    public class SingletonTests : EngineTest
    {
        class Registry : Singleton<Registry>
        {
        }

        class Service : SingletonMono<Service>
        {
        }

        class Placed : SingletonMono<Placed>
        {
        }

        [Fact]
        public void PlainSingletonRefusesASecondInstance()
        {
            Registry first = Registry.instance;

            Assert.Same(first, Registry.instance);
            Assert.Throws<InvalidOperationException>(() => new Registry());
        }

        [Fact]
        public void MonoSingletonFindsOrCreatesItsObject()
        {
            Service created = Service.instance;
            // With no instance in the scene, the first access creates an object named after the
            // type with a dash in front.
            Assert.Equal("-Service", created.gameObject.name);
            Assert.Same(created, Service.instance);

            var placed = new GameObject("placed").AddComponent<Placed>();
            Assert.Same(placed, Placed.instance);

            var second = new GameObject("second").AddComponent<Placed>();
            Assert.Same(placed, Placed.instance);
            Assert.NotSame(placed, second);
        }
    }
}
