/*
 * Plays the splash screen on a built scene with two slides and checks how skipping works. The
 * first slide fades in fully while the second stays hidden. A south press is ignored during the
 * first slide's two-second no-skip time and accepted after it. Once the slides are done, the home
 * menu opens and the splash is closed or gone.
 */
using DalteLix.Host;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class SplashTests : EngineTest
    {
        [Fact]
        public void SlidesPlayInOrderSkipWaitsForItsTimeAndTheHomeMenuFollows()
        {
            GameBoot.Start();
            SlideAnimated first = null, second = null;
            // This setup runs when the splash scene loads; it fills in only the fields the splash
            // code reads and activates the root last.
            SceneManager.SetSceneSetup("Assets/Scenes/Screens/screen-splashs.unity", scene =>
            {
                var root = GameBoot.Root("screen-splashs");
                var canvas = GameBoot.Child<Canvas>(root, "canvas").gameObject;
                first = GameBoot.Child<SlideAnimated>(canvas, "logo.studio");
                first.group = first.gameObject.AddComponent<CanvasGroup>();
                SetField(first, "timeBeforeSkip", 2f);
                second = GameBoot.Child<SlideAnimated>(canvas, "logo.engine");
                second.group = second.gameObject.AddComponent<CanvasGroup>();
                var splashs = root.AddComponent<Splashscreens>();
                SetField(splashs, "slides", new SplashSlide[] { first, second });
                SetField(splashs, "input_skip", GameBoot.Verb("skip", InputButtons.PAD_SOUTH));
                root.SetActive(true);
            });
            var pad = InputSystem.AddDevice<Gamepad>("XInputControllerWindows");

            int frames = 0;
            // Runs frames until the setup has run and the first slide is fully shown, capped at
            // 1200 frames so a stall ends the loop.
            while ((first == null || first.group.alpha < 1) && frames++ < 1200)
                Engine.Frame();
            Assert.Equal(0, second.group.alpha);

            // Refused during the first slide's no-skip time, taken after it.
            Engine.Frames(60);
            pad.buttonSouth.Press();
            Engine.Frame();
            pad.buttonSouth.Release();
            Engine.Frames(2);
            Assert.Equal(1, first.group.alpha);
            // Seventy more frames take the total past the no-skip time, so this second press is
            // accepted.
            Engine.Frames(70);
            pad.buttonSouth.Press();
            Engine.Frame();
            pad.buttonSouth.Release();
            Engine.Frames(2);
            Assert.Equal(0, first.group.alpha);
            Assert.Equal(1, second.group.alpha);

            var splash = Object.FindAnyObjectByType<Splashscreens>();
            Assert.True(GameBoot.RunUntilHomeMenu(600) > 120);
            Assert.Equal(0, second.group.alpha);
            Assert.True(splash == null || !splash.isOpened());
        }
    }
}
