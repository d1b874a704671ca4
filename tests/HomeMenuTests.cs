using System.Collections.Generic;
using System.Linq;
using DalteLix.Host;
using fwp.screens;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class HomeMenuTests : EngineTest
    {
        static void Tap(UnityEngine.InputSystem.Controls.ButtonControl button)
        {
            button.Press();
            Engine.Frame();
            button.Release();
            Engine.Frame();
        }

        [Fact]
        public void PadMovesTheHomeMenuAndSettingsChangeAVolume()
        {
            var errors = new List<string>();
            Application.logMessageReceived += (message, trace, type) =>
            {
                if (type == LogType.Exception || type == LogType.Error)
                    errors.Add(message);
            };
            GameBoot.Start();
            var pad = InputSystem.AddDevice<Gamepad>("XInputControllerWindows");
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0, GameBoot.Waiting());
            Engine.Frames(10);
            var buttons = Object.FindObjectsByType<HomeButton>(FindObjectsSortMode.None);
            string Focus() => string.Join(",", buttons.Where(b => b.Focused).Select(b => b.name));
            string first = Focus();

            Tap(pad.dpad.down);
            Assert.NotEqual(first, Focus());
            while (Focus() != "Btn_SETTINGS")
                Tap(pad.dpad.down);
            Tap(pad.buttonSouth);
            Engine.Frames(30);

            var settings = Object.FindAnyObjectByType<UISettingsMenu>();
            Assert.True(settings.Selected);
            Assert.Equal(6, settings.buttonsContainer.ChildCount());
            Tap(pad.dpad.left);
            Assert.Equal(0.9f, TiniesUserConfs.audio_volume_master.get(), 3);
            FMODUnity.RuntimeManager.StudioSystem.getVCA("vca:/MASTER", out FMOD.Studio.VCA vca);
            vca.getVolume(out float volume);
            Assert.Equal(0.9f, volume, 3);
            Assert.Empty(errors);
        }
    }
}
