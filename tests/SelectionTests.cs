/*
 * Boots to the home menu with a gamepad and checks three things: d-pad presses move focus between
 * the home buttons, the north button logs the wishlist message and records the pad as the last
 * device used, and pad input is ignored while a biome startup exists.
 */
using System.Linq;
using DalteLix.Host;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class SelectionTests : EngineTest
    {
        [Fact]
        public void GamepadButtonReachesTheHomeMenuUnlessBuzzLocks()
        {
            GameBoot.Start();
            var pad = InputSystem.AddDevice<Gamepad>("XInputControllerWindows");
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0, GameBoot.Waiting());
            Engine.Frames(10);
            var home = fwp.screens.ScreensManager.getScreen<ScreenHomeMenu>(string.Empty);
            Assert.Same(home, TinySelector.instance.getCurrentSelection());
            var buttons = Object.FindObjectsByType<HomeButton>(FindObjectsSortMode.None);
            // Focus returns the name of the one focused button; Single throws if no button or more
            // than one button is focused.
            string Focus() => buttons.Single(b => b.Focused).name;
            string first = Focus();

            pad.dpad.down.Press();
            pad.dpad.down.Release();
            string second = Focus();
            Assert.NotEqual(first, second);

            bool wished = false;
            // Watches the log for the exact wishlist message that the north button is expected to
            // emit.
            Application.logMessageReceived += (message, trace, type) => wished |= message == "WISHLIST !";
            pad.buttonNorth.Press();
            pad.buttonNorth.Release();
            Assert.True(wished);
            Assert.Same(pad, TiniesInputMap.instance.LastDeviceUsed);

            // A biome startup holds the buzz: input is dropped until it is gone.
            BiomeStartup startup = BiomeStartup.fetchStartup();
            pad.dpad.down.Press();
            pad.dpad.down.Release();
            Assert.Equal(second, Focus());

            // Destroy takes effect at the end of the frame, so a frame runs before focus is
            // expected to move again.
            Object.Destroy(startup.gameObject);
            Engine.Frame();
            pad.dpad.down.Press();
            pad.dpad.down.Release();
            Assert.NotEqual(second, Focus());
        }
    }
}
