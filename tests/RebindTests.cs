/*
 * Tests keyboard rebinding through a user bindings file: the file is written before input boots,
 * d-pad events are recorded in got, and Rebinder rebinds, swaps and resets a slot. Dispose deletes
 * the file so that a later test starts from the defaults.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class RebindTests : EngineTest
    {
        readonly List<string> got = new List<string>();
        Keyboard keyboard;

        /// <summary>
        /// Presses and releases without stepping a frame; the asserts right after show that the
        /// events are recorded straight away.
        /// </summary>
        void Tap(Key key)
        {
            keyboard[key].Press();
            keyboard[key].Release();
        }

        public override void Dispose()
        {
            File.Delete(RebindCustom.UserFile);
            base.Dispose();
        }

        [Fact]
        public void BindingsFileRebindsAKeyAndARebindIsWrittenAndReset()
        {
            // The file maps dNorth to K; Z, which gives north once defaults are restored, must
            // then give nothing.
            File.WriteAllLines(RebindCustom.UserFile, new[] { "// user bindings", "dNorth=K" });
            TiniesInput.subs = null;
            TiniesInput.boot();
            keyboard = InputSystem.AddDevice<Keyboard>();
            var go = new GameObject("input.map");
            go.AddComponent<TiniesInputMap>();
            Engine.Frames(5);
            TiniesInput.subs.onDPadPerformed += (dpad, state) => got.Add(dpad + ":" + state);

            Tap(Key.K);
            Tap(Key.Z);
            Tap(Key.W);
            Assert.Equal(new[] { "DPAD_NORTH:True", "DPAD_NORTH:False" }, got);

            Rebinder rebinder = TiniesInputMap.instance.rebinder;
            // The rebind takes the next key, J; after 10 frames the file holds dNorth=J, and K no
            // longer fires.
            rebinder.rebind(RebindHelper.Pad.dNorth);
            Tap(Key.J);
            Engine.Frames(10);
            Assert.Contains("dNorth=J", File.ReadAllLines(RebindCustom.UserFile));
            got.Clear();
            Tap(Key.K);
            Tap(Key.J);
            Assert.Equal(new[] { "DPAD_NORTH:True", "DPAD_NORTH:False" }, got);

            // A key another slot holds is swapped: that slot takes the old key.
            rebinder.rebind(RebindHelper.Pad.dNorth);
            // D was held by the east slot, so east takes J.
            Tap(Key.D);
            Engine.Frames(10);
            got.Clear();
            Tap(Key.J);
            Assert.Equal(new[] { "DPAD_EAST:True", "DPAD_EAST:False" }, got);

            // Resetting deletes the file; J gives nothing and Z gives north again.
            rebinder.resetToDefaults();
            Assert.False(File.Exists(RebindCustom.UserFile));
            got.Clear();
            Tap(Key.J);
            Tap(Key.Z);
            Assert.Equal(new[] { "DPAD_NORTH:True", "DPAD_NORTH:False" }, got);
        }
    }
}
