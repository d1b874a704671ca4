/*
 * Boots to the home menu and drives it with a gamepad or keyboard. The tests move focus, change
 * the master volume in settings and confirm on exit, start a new game through its intro video, and
 * boot again from a save that holds an encyclopedia page. A log handler hooked in the constructor
 * and removed in Dispose collects exceptions and warnings, and each test ends by requiring that no
 * exceptions were logged.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cysharp.Threading.Tasks;
using DalteLix.Host;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class HomeMenuTests : EngineTest
    {
        /// <summary>
        /// Filled by OnLog; each exception entry has its stack trace appended to the message.
        /// </summary>
        readonly List<string> exceptions = new List<string>();
        readonly List<string> warnings = new List<string>();

        public HomeMenuTests()
        {
            Application.logMessageReceived += OnLog;
        }

        void OnLog(string message, string trace, LogType type)
        {
            if (type == LogType.Exception)
                exceptions.Add(message + trace);
            if (type == LogType.Warning)
                warnings.Add(message);
        }

        public override void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            // The handler is removed before the base class resets the engine.
            base.Dispose();
        }

        /// <summary>
        /// One tap takes two frames, pressed in one and released in the next, so a menu that reacts
        /// on either edge sees it.
        /// </summary>
        static void Tap(ButtonControl button)
        {
            button.Press();
            Engine.Frame();
            button.Release();
            Engine.Frame();
        }

        /// <summary>
        /// Comma-joined names of the focused home buttons, used to follow where the menu focus is.
        /// </summary>
        static string Focus() => string.Join(",", Object.FindObjectsByType<HomeButton>(FindObjectsSortMode.None).Where(b => b.Focused).Select(b => b.name));

        [Fact]
        public void PadMovesTheHomeMenuAndSettingsChangeAVolume()
        {
            GameBoot.Start();
            // The gamepad is added with the XInputControllerWindows layout.
            var pad = InputSystem.AddDevice<Gamepad>("XInputControllerWindows");
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0, GameBoot.Waiting());
            string first = Focus();
            // An input hint with no verb; the "no averb" warning asserted below must appear after
            // settings opens.
            new GameObject("hint.without.verb").AddComponent<UIComponentControllerInput>();

            Tap(pad.dpad.down);
            Assert.NotEqual(first, Focus());
            // At most five taps down to reach the settings button, so a changed menu fails the
            // focus check instead of looping forever.
            for (int i = 0; i < 5 && Focus() != "Btn_SETTINGS"; i++)
                Tap(pad.dpad.down);
            Tap(pad.buttonSouth);
            Engine.Frames(30);
            Assert.Contains("no averb : [ locked?False]", warnings);

            var settings = Object.FindAnyObjectByType<UISettingsMenu>();
            Assert.True(settings.Selected);
            Assert.Equal(6, settings.buttonsContainer.ChildCount());
            float before = TiniesUserConfs.audio_volume_master.get();
            Tap(pad.dpad.left);
            // One tap left lowers the master volume by 0.1, compared to 3 decimals, and the FMOD
            // master VCA gets the same value clamped to 0..1.
            Assert.Equal(before - 0.1f, TiniesUserConfs.audio_volume_master.get(), 3);
            FMODUnity.RuntimeManager.StudioSystem.getVCA("vca:/MASTER", out FMOD.Studio.VCA vca);
            vca.getVolume(out float volume);
            Assert.Equal(Mathf.Clamp01(before - 0.1f), volume, 3);

            // East asks to leave settings through a confirm window; South confirms, focus returns
            // to the settings button, and the lowered volume is kept.
            Tap(pad.buttonEast);
            Assert.True(CommonUiMgr.instance.settingsConfirmWindow.isVisible());
            Tap(pad.buttonSouth);
            Engine.Frames(30);
            Assert.False(settings.Selected);
            Assert.Equal("Btn_SETTINGS", Focus());
            Assert.Equal(before - 0.1f, TiniesUserConfs.audio_volume_master.get(), 3);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void NewGamePlaysTheIntroOverlayThenLaunchesTheGame()
        {
            GameBoot.Start();
            var keyboard = InputSystem.AddDevice<Keyboard>();
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0, GameBoot.Waiting());
            for (int i = 0; i < 5 && Focus() != "Btn_NEWGAME"; i++)
                Tap(keyboard[Key.S]);
            Tap(keyboard[Key.Space]);
            // 300 frames after choosing new game, the intro overlay exists and the biome startup
            // has not begun.
            Engine.Frames(300);
            Assert.NotNull(Object.FindAnyObjectByType<OverlayVideo>());
            Assert.False(BiomeStartup.IsBusy);

            // Space held for 120 frames and then released moves past the intro; afterwards the
            // biome startup is busy.
            keyboard[Key.Space].Press();
            Engine.Frames(120);
            keyboard[Key.Space].Release();
            Engine.Frames(10);
            Assert.True(BiomeStartup.IsBusy);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void ASaveWithEncyclopediaPagesBootsToTheHomeMenu()
        {
            GameBoot.Start();
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0, GameBoot.Waiting());
            // One tiny signature is added and written by saveQuit; the second boot must load it
            // and still reach the home menu.
            Encyclopedia.Instance.AddItem(GuardianData.getSignature(MetaType.tiny, "job/diver"));
            UniTask quit = SaveMgr.saveQuit();
            Engine.Frames(120);
            Assert.Equal(UniTaskStatus.Succeeded, quit.Status);

            GameBoot.Start();
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0, GameBoot.Waiting());
            Assert.Equal(1, Encyclopedia.Instance.Count<SignatureTiny>());
            Assert.Empty(exceptions);
        }
    }
}
