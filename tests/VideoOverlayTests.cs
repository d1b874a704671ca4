/*
 * Drives the home menu with a gamepad into a new game and into the credits, and checks how
 * skipping works on the video overlay and the credits overlay. Hold presses a button for the given
 * number of frames, then leaves sixty frames for the result. BootAndChoose moves focus down until
 * the named button is focused, at most five times, then presses south on it.
 */
using System.IO;
using System.Linq;
using DalteLix.Host;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class VideoOverlayTests : EngineTest
    {
        static void Hold(ButtonControl button, int frames)
        {
            button.Press();
            Engine.Frames(frames);
            button.Release();
            Engine.Frames(60);
        }

        static Gamepad BootAndChoose(string button, out ScreenHomeMenu home)
        {
            var pad = InputSystem.AddDevice<Gamepad>("XInputControllerWindows");
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0, GameBoot.Waiting());
            Engine.Frames(10);
            home = fwp.screens.ScreensManager.getScreen<ScreenHomeMenu>(string.Empty);
            // Stops after five steps down; Single throws if no button, or several buttons, carry
            // the name.
            for (int i = 0; i < 5 && !Object.FindObjectsByType<HomeButton>(FindObjectsSortMode.None).Single(b => b.name == button).Focused; i++)
                Hold(pad.dpad.down, 1);
            Hold(pad.buttonSouth, 1);
            return pad;
        }

        [Fact]
        public void QueuedVideosPlayInTurnAndAHeldSkipMovesOn()
        {
            GameBoot.Start();
            var pad = BootAndChoose("Btn_NEWGAME", out ScreenHomeMenu home);
            var logo = ScriptableObject.CreateInstance<DataVideo>();
            SetField(logo, "vuid", "logo");
            // An empty file is written where the logo's video is looked up, and the finally block
            // deletes it whatever the outcome.
            string file = Path.Combine(Application.streamingAssetsPath, "videos", logo.GetVideoNameExt());
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, new byte[0]);
            try
            {
                // The logo is queued behind the intro animatic, which choosing a new game has
                // started.
                OverlayVideo.callVideo(logo, null);
                Engine.Frames(240);
                // The intro animatic has no file: it waits on a skip held for its time.
                var overlay = Object.FindAnyObjectByType<OverlayVideo>();
                Assert.True(overlay.isOpened());
                Assert.True(home.animatic_intro.IsPlayed);
                Assert.False(logo.IsPlayed);
                // A thirty-frame hold is too short to skip the animatic; the eighty-frame hold
                // that follows moves on to the logo.
                Hold(pad.buttonSouth, 30);
                Assert.False(logo.IsPlayed);
                Hold(pad.buttonSouth, 80);
                Assert.True(logo.IsPlayed);
                Engine.Frames(120);
            }
            finally
            {
                File.Delete(file);
            }
            // Once both videos are done, no video overlay is active and the biome startup is busy.
            Assert.Null(TiniesOverlay.getActiveOverlay(TiniesOverlays.video));
            Assert.True(BiomeStartup.IsBusy);
        }

        [Fact]
        public void CreditsCloseOnAHeldSkip()
        {
            GameBoot.Start();
            Animator scroll = null;
            // This setup fills in the credits overlay when its scene loads, with the skip hint
            // bound to the south pad button.
            SceneManager.SetSceneSetup("Assets/Scenes/Overlays/overlay-credits.unity", scene =>
            {
                var root = GameBoot.Root("overlay-credits");
                var canvas = GameBoot.Child<Canvas>(root, "canvas").gameObject;
                var credits = root.AddComponent<OverlayCredits>();
                credits.skipInputGroup = GameBoot.Child<CanvasGroup>(canvas, "skip");
                credits.skipInput = GameBoot.Hint(credits.skipInputGroup.gameObject, "skip.input", GameBoot.Verb("valid", InputButtons.PAD_SOUTH));
                credits.bgm_emitter = root.AddComponent<FMODUnity.StudioEventEmitter>();
                scroll = GameBoot.Child<Animator>(canvas, "scroll");
                SetField(credits, "animat", scroll);
                root.SetActive(true);
            });
            var pad = BootAndChoose("Btn_CREDITS", out ScreenHomeMenu home);
            var credits = Object.FindAnyObjectByType<OverlayCredits>();
            Assert.True(credits.isOpened());
            Assert.True(scroll.GetBool("run"));

            Engine.Frames(120);
            // An eighty-frame hold of south must close the credits and leave the home menu open.
            Hold(pad.buttonSouth, 80);
            Assert.True(credits == null || !credits.isOpened());
            Assert.True(home.isOpened());
        }
    }
}
