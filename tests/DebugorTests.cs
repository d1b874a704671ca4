/*
 * Tests the debug-layer building blocks. GuiLogs keeps a capped text buffer, a key module toggles
 * a layer from a key combination, and a tap module toggles it from quick taps in a screen corner.
 * Finger lets a test schedule input that happens inside the next frame. KeysLayer and TapLayer
 * each add just one module in create(), so each test sees only that module's behaviour.
 */
using System;
using debugor;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class DebugorTests : EngineTest
    {
        /// <summary>
        /// Runs before the layer each frame, so its presses are seen in the same frame.
        /// </summary>
        public class Finger : MonoBehaviour
        {
            /// <summary>
            /// One-shot action that Update runs once and then clears, so a test must set it again
            /// for each frame that needs input.
            /// </summary>
            public Action press;

            void Update()
            {
                press?.Invoke();
                press = null;
            }
        }

        public class KeysLayer : DebugLayer
        {
            protected override void create()
            {
                // F2 alone toggles the layer; the test shows that the digit key needs Shift held.
                // No numpad key is used.
                mods.Add(new ModuleUnlockKeys(this, new ModuleUnlockKeys.Keys { defaultKey = Key.F2, digit = Key.Digit2, numpad = Key.None }));
            }
        }

        public class TapLayer : DebugLayer
        {
            protected override void create()
            {
                // The two vectors bound the corner where taps must land, and 3 is the tap count;
                // the test shows (1900, 1070) inside the corner and (100, 100) outside it.
                mods.Add(new ModuleTapScreen(this, new Vector2(0.9f, 0.9f), Vector2.one, 3));
            }
        }

        [Fact]
        public void GuiLogsKeepsTheNewestLinesUpToItsCap()
        {
            var logs = new GuiLogs("test");
            logs.setMaxLogs(3);

            foreach (string line in new[] { "a", "b", "c", "d", "e" })
                logs.append(line);

            Assert.Equal(3, logs.count);
            // With a cap of 3, only the last three appends remain, each preceded by a newline;
            // swapping in "\n" for Environment.NewLine keeps the comparison the same on every
            // platform.
            Assert.Equal("\nc\nd\ne", logs.getOutput().Replace(Environment.NewLine, "\n"));
            // Inverting the buffer puts the newest line first.
            logs.invertBuffer();
            Assert.Equal("\ne\nd\nc", logs.getOutput().Replace(Environment.NewLine, "\n"));
        }

        [Fact]
        public void KeyCombinationTogglesTheLayer()
        {
            var keyboard = InputSystem.AddDevice<Keyboard>();
            var finger = new GameObject("finger").AddComponent<Finger>();
            var layer = new GameObject("layer").AddComponent<KeysLayer>();

            finger.press = () => keyboard[Key.F2].Press();
            Engine.Frame();
            // F2 held for three more frames leaves the layer visible, so a held key toggles it
            // only once, not every frame.
            Assert.True(layer.IsVisible);
            Engine.Frames(3);
            Assert.True(layer.IsVisible);

            // Digit2 alone is not the combination; with shift held it is.
            finger.press = () => { keyboard[Key.F2].Release(); keyboard[Key.Digit2].Press(); };
            Engine.Frame();
            Assert.True(layer.IsVisible);
            // Shift goes down in its own frame and Digit2 in the next, so the module sees the
            // combination with the modifier already held.
            finger.press = () => { keyboard[Key.Digit2].Release(); keyboard[Key.LeftShift].Press(); };
            Engine.Frame();
            finger.press = () => keyboard[Key.Digit2].Press();
            Engine.Frame();
            Assert.False(layer.IsVisible);
        }

        [Fact]
        public void QuickTapsInTheCornerToggleTheLayer()
        {
            InputSystem.AddDevice<Keyboard>();
            var mouse = InputSystem.AddDevice<Mouse>();
            mouse.position.Set(new Vector2(1900, 1070));
            var finger = new GameObject("finger").AddComponent<Finger>();
            var layer = new GameObject("layer").AddComponent<TapLayer>();
            // A tap is a press and a release within one frame, done by Finger before the layer
            // updates.
            void Tap()
            {
                finger.press = () => { mouse.leftButton.Press(); mouse.leftButton.Release(); };
                Engine.Frame();
            }

            Tap();
            Tap();
            // After a 70-frame pause the two earlier taps no longer count: two more taps leave the
            // layer hidden, and the third shows it.
            Engine.Frames(70);
            Tap();
            Tap();
            Assert.False(layer.IsVisible);
            Tap();
            Assert.True(layer.IsVisible);

            // Taps outside the corner are ignored, so three of them leave the layer shown.
            mouse.position.Set(new Vector2(100, 100));
            Tap();
            Tap();
            Tap();
            Assert.True(layer.IsVisible);
        }
    }
}
