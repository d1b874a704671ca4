using System.Collections.Generic;
using fwp.buzz;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class SelectionTests : EngineTest
    {
        class Pressable : ISelectableControllable, ISelectableButton
        {
            public readonly List<string> got = new List<string>();

            public void onSelected() => got.Add("selected");
            public void onUnselected() => got.Add("unselected");
            public bool IsSelectable() => true;
            public bool canTransfertSelection() => true;

            public bool onButton(InputButtons type, bool status)
            {
                got.Add(type + ":" + status);
                return true;
            }
        }

        class Absorber : ISelectableAbsorb
        {
            public void onSelected() { }
            public void onUnselected() { }
            public bool IsSelectable() => true;
            public bool isAbsorb() => true;
        }

        class Bee : iBee
        {
            public string stringifyBeeState() => "test";
        }

        static T Boot<T>(System.Action<T> setup = null) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            T component = go.AddComponent<T>();
            setup?.Invoke(component);
            go.SetActive(true);
            return component;
        }

        [Fact]
        public void GamepadButtonReachesTheSelectionUnlessBuzzLocks()
        {
            new TiniesBuzz();
            TiniesInput.subs = null;
            TiniesInput.boot();
            var pad = InputSystem.AddDevice<Gamepad>("XInputControllerWindows");
            var icons = ScriptableObject.CreateInstance<DataControllerIconsGamepad>();
            Boot<TiniesControllerSwapper>(s => s.controllers = new[]
            {
                new TiniesControllerSwapper.Controller { platform = TiniesControllerSwapper.Platform.none, controller = icons },
                new TiniesControllerSwapper.Controller { platform = TiniesControllerSwapper.Platform.xbox, controller = icons }
            });
            Boot<TiniesInputMap>();
            var selector = Boot<TinySelector>();
            Engine.Frames(5);

            var target = new Pressable();
            selector.queueSelection(target);
            Assert.Same(target, selector.getCurrentSelection());
            target.got.Clear();

            pad.buttonSouth.Press();
            pad.buttonSouth.Release();
            Assert.Equal(new[] { "PAD_SOUTH:True", "PAD_SOUTH:False" }, target.got);
            Assert.Same(pad, TiniesInputMap.instance.LastDeviceUsed);

            var bee = new Bee();
            Buzz.instance.sub(bee);
            pad.buttonEast.Press();
            Assert.Equal(2, target.got.Count);

            Buzz.instance.unsub(bee);
            pad.buttonEast.Release();
            Assert.Equal("PAD_EAST:False", target.got[2]);

            // An absorbing selection keeps the input from the controllables.
            selector.queueSelection(new Absorber(), false);
            pad.buttonWest.Press();
            Assert.Equal(3, target.got.Count);
        }
    }
}
