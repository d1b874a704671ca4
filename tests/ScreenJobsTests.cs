/*
 * Tests the home menu and the loading screen on a fully booted game. BootToHome starts the game,
 * records every log line into logs for the later checks, adds a gamepad and waits for the home
 * menu. Choose presses d-pad down until the named button is focused, then presses south.
 */
using System.Collections.Generic;
using System.Linq;
using DalteLix.Host;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class ScreenJobsTests : EngineTest
    {
        readonly List<string> logs = new List<string>();

        Gamepad BootToHome()
        {
            GameBoot.Start();
            // The handler is added before the boot frames run, so messages logged during boot are
            // captured as well.
            Application.logMessageReceived += (message, trace, type) => logs.Add(type + ": " + message);
            var pad = InputSystem.AddDevice<Gamepad>("XInputControllerWindows");
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0, GameBoot.Waiting());
            Engine.Frames(10);
            return pad;
        }

        static void Tap(ButtonControl button)
        {
            button.Press();
            Engine.Frame();
            button.Release();
            Engine.Frame();
        }

        static void Choose(Gamepad pad, string button)
        {
            var buttons = Object.FindObjectsByType<HomeButton>(FindObjectsSortMode.None);
            // The loop stops after as many presses as there are buttons; Single throws if no
            // button, or more than one, has that name.
            for (int i = 0; i < buttons.Length && !buttons.Single(b => b.name == button).Focused; i++)
                Tap(pad.dpad.down);
            Tap(pad.buttonSouth);
        }

        static ScreenHomeMenu Home => fwp.screens.ScreensManager.getScreen<ScreenHomeMenu>(string.Empty);

        static bool HomeOpen => Home != null && Home.isOpened();

        [Fact]
        public void ContinueLaunchesTheGameAtTheSavedSpawn()
        {
            var pad = BootToHome();
            // The flagged spawn, forest_a at gate, is what Continue is expected to log in its
            // launch line.
            GlobalSpawn.Instance.flagTravel(new InfoConnectorArrival().setup("forest_a", "gate"));

            Choose(pad, "Btn_CONTINUE");
            Engine.Frames(120);

            Assert.False(HomeOpen);
            Assert.True(BiomeStartup.IsBusy);
            Assert.Contains(logs, l => l.Contains("launch.game @ forest_a") && l.Contains("arrival:gate"));
        }

        [Fact]
        public void NewGameClearsTheSavePlaysTheIntroThenLaunchesAtTheNewGameArrival()
        {
            var pad = BootToHome();
            SaveViewEvents.PostGlobals.sendPostcard("bridge.built");
            DataAnimatic intro = Home.animatic_intro;

            Choose(pad, "Btn_NEWGAME");
            // New game must clear the global postcard and open the intro video without launching
            // yet.
            Engine.Frames(300);
            Assert.False(SaveViewEvents.PostGlobals.hasPostcard("bridge.built"));
            var video = Object.FindAnyObjectByType<OverlayVideo>();
            Assert.True(video.isOpened());
            Assert.False(BiomeStartup.IsBusy);

            // Holding south for 120 frames is expected to finish the intro, after which the game
            // launches at village_common, arr_start.
            pad.buttonSouth.Press();
            Engine.Frames(120);
            pad.buttonSouth.Release();
            Engine.Frames(60);
            Assert.True(intro.IsPlayed);
            Assert.True(BiomeStartup.IsBusy);
            Assert.Contains(logs, l => l.Contains("launch.game @ village_common arrival:arr_start"));
        }

        [Fact]
        public void ExitQuitsAndAnUnknownMenuEventLeavesTheMenuOpen()
        {
            var pad = BootToHome();

            // An unknown event only logs a warning; the menu stays open and no quit is requested.
            Home.Notify(null, "WISHLIST");
            Engine.Frames(60);
            Assert.Contains("Warning: not implem event:WISHLIST", logs);
            Assert.True(HomeOpen);
            Assert.False(Engine.QuitRequested);

            Choose(pad, "Btn_EXIT");
            Engine.Frames(120);
            Assert.False(HomeOpen);
            Assert.True(Engine.QuitRequested);
            Assert.False(BiomeStartup.IsBusy);
        }

        [Fact]
        public void LoadingScreenShowsWhileAnyOwnerHoldsItAndCyclesItsDots()
        {
            BootToHome();
            var loading = TinyScreenLoading.instance;
            Assert.False(loading.isVisible());

            // Two owners; scene locks twice.
            object scene = new object(), save = new object();
            TinyScreenLoading.lockSet(scene);
            TinyScreenLoading.lockSet(scene);
            TinyScreenLoading.lockSet(save);
            Assert.True(loading.isVisible());

            var seen = new HashSet<string>();
            for (int i = 0; i < 40; i++)
            {
                Engine.Frame();
                seen.Add(loading.fieldDots.text);
            }
            // Over 40 frames the dots text must take all three lengths.
            Assert.Equal(new[] { ".", "..", "..." }, seen.OrderBy(s => s.Length));

            // A single release frees scene despite its two locks, so locks are kept per owner; the
            // screen stays up only while save still holds it.
            TinyScreenLoading.lockRelease(scene);
            Assert.True(loading.isVisible());
            TinyScreenLoading.lockRelease(save);
            Assert.False(loading.isVisible());
        }
    }
}
