/*
 * Tests quick-time-event components. Qte<T> builds each one inactive, sets its private fields by
 * reflection and appends "name:won" or "name:lost" to the shared ends list on success or failure.
 * The first test drives a virtual gamepad through every challenge type and checks the whole ends
 * order once at the end. The second relaunches a challenge from its own failure listener while a
 * slow failure module is still running.
 */
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using DalteLix.Host;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class QteTests : EngineTest
    {
        readonly List<string> ends = new List<string>();

        /// <summary>
        /// Fields are set while the object is inactive so they are in place when it is activated at
        /// the end; a QTE parented under a SequentialQTE becomes one of its steps, and only
        /// ButtonQTE types get a _button.
        /// </summary>
        T Qte<T>(string name, InputButtons button, float maxTime = 0, Transform parent = null, QTEModule module = null) where T : QTE
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.SetParent(parent, false);
            T qte = go.AddComponent<T>();
            SetField(qte, "invariantModules", module == null ? new List<QTEModule>() : new List<QTEModule> { module });
            SetField(qte, "specificModules", new List<QTEModule>());
            if (qte is ButtonQTE)
                SetField(qte, "_button", button);
            SetField(qte, "_maxTime", maxTime);
            qte.success += () => ends.Add(name + ":won");
            qte.failure += () => ends.Add(name + ":lost");
            go.SetActive(true);
            return qte;
        }

        /// <summary>
        /// A failure reaction that plays for half a second, as an animation module's would.
        /// </summary>
        class SlowFailureReaction : QTEModule
        {
            /// <summary>
            /// Waits 30 frames; cancellation is suppressed, so a cancelled reaction ends quietly
            /// instead of throwing.
            /// </summary>
            public override async UniTask OnFailure(CancellationToken token)
            {
                await UniTask.DelayFrame(30, cancellationToken: token).SuppressCancellationThrow();
            }
        }

        /// <summary>
        /// Holds the button for the given number of frames, then releases it and runs one more
        /// frame so the release is processed.
        /// </summary>
        static void Tap(ButtonControl button, int frames = 1)
        {
            button.Press();
            Engine.Frames(frames);
            button.Release();
            Engine.Frame();
        }

        [Fact]
        public void ChallengesSucceedAndFailOnTheirInputs()
        {
            new TiniesBuzz();
            TiniesInput.subs = null;
            TiniesInput.boot();
            var pad = InputSystem.AddDevice<Gamepad>("XInputControllerWindows");
            var swapper = GameBoot.Root("swapper").AddComponent<TiniesControllerSwapper>();
            var icons = ScriptableObject.CreateInstance<DataControllerIconsGamepad>();
            swapper.controllers = new[]
            {
                new TiniesControllerSwapper.Controller { platform = TiniesControllerSwapper.Platform.none, controller = icons },
                new TiniesControllerSwapper.Controller { platform = TiniesControllerSwapper.Platform.xbox, controller = icons }
            };
            swapper.gameObject.SetActive(true);
            new GameObject("input.map").AddComponent<TiniesInputMap>();
            new GameObject("selector").AddComponent<TinySelector>();
            var press = Qte<ButtonPressQTE>("press", InputButtons.PAD_SOUTH);
            var mash = Qte<ButtonMashingQTE>("mash", InputButtons.PAD_SOUTH, 1);
            var timed = Qte<ButtonPressTimedQTE>("timed", InputButtons.PAD_SOUTH);
            var hold = Qte<HoldButtonQTE>("hold", InputButtons.PAD_SOUTH);
            hold.pressedDown += () => ends.Add("hold:down");
            hold.pressUpEarly += () => ends.Add("hold:early");
            var sequence = Qte<SequentialQTE>("sequence", InputButtons.NONE);
            Qte<ButtonPressQTE>("seq.south", InputButtons.PAD_SOUTH, 0, sequence.transform);
            Qte<ButtonPressQTE>("seq.north", InputButtons.PAD_NORTH, 0, sequence.transform);
            Engine.Frames(10);
            // A QTE that has not been launched stays inactive.
            Assert.False(press.gameObject.activeSelf);

            press.Launch();
            Assert.True(press.gameObject.activeSelf);
            // East on a QTE that expects south logs "press:lost"; the relaunch with south wins,
            // and two frames later the object is inactive.
            Tap(pad.buttonEast);
            press.Launch();
            Tap(pad.buttonSouth);
            Engine.Frames(2);
            Assert.False(press.gameObject.activeSelf);

            mash.Launch();
            // Mash, with max time 1: twelve taps win; after a relaunch one tap followed by 60 idle
            // frames loses.
            for (int i = 0; i < 12; i++)
                Tap(pad.buttonSouth);
            Engine.Frame();
            mash.Launch();
            Tap(pad.buttonSouth);
            Engine.Frames(60);

            // Timed: a tap 5 frames after launch loses and one after 29 frames wins.
            timed.Launch();
            Engine.Frames(5);
            Tap(pad.buttonSouth);
            timed.Launch();
            Engine.Frames(29);
            Tap(pad.buttonSouth);

            hold.Launch();
            // Hold: a 5-frame press logs down and early, a 30-frame press logs down and lost, and
            // after a relaunch a 90-frame press logs down and won.
            Tap(pad.buttonSouth, 5);
            Tap(pad.buttonSouth, 30);
            hold.Launch();
            Tap(pad.buttonSouth, 90);

            sequence.Launch();
            // Sequence: south then west wins the first step, loses the second and fails the
            // sequence; south then north wins both steps and the sequence.
            Tap(pad.buttonSouth);
            Tap(pad.buttonWest);
            sequence.Launch();
            Tap(pad.buttonSouth);
            Tap(pad.buttonNorth);
            Engine.Frame();

            // A completion on the frame the time runs out is a failure.
            SetField(press, "_maxTime", 0.51f);
            press.Launch();
            Engine.Frames(30);
            Tap(pad.buttonSouth);

            Assert.Equal(new[]
            {
                "press:lost", "press:won", "mash:won", "mash:lost", "timed:lost", "timed:won",
                "hold:down", "hold:early", "hold:down", "hold:lost", "hold:down", "hold:won",
                "seq.south:won", "seq.north:lost", "sequence:lost", "seq.south:won", "seq.north:won", "sequence:won",
                "press:lost"
            }, ends);
        }

        /// <summary>
        /// A failure listener that relaunches the challenge, as the doc allows: the old round's
        /// reaction no longer hides the new round, and launching again mid-round works.
        /// </summary>
        [Fact]
        public void AChallengeRelaunchedByItsFailureListenerStaysShown()
        {
            new TiniesBuzz();
            new GameObject("selector").AddComponent<TinySelector>();
            // Max time 0.1 with the 30-frame failure reaction, so a round fails well before its
            // reaction ends.
            var press = Qte<ButtonPressQTE>("press", InputButtons.PAD_SOUTH, 0.1f, null, new SlowFailureReaction());
            bool relaunched = false;
            press.failure += () =>
            {
                // Only the first failure relaunches, so the second round's failure ends the test
                // instead of looping.
                if (relaunched) return;
                relaunched = true;
                press.Launch();
            };
            Engine.Frames(10);

            press.Launch();
            Engine.Frames(10);
            // The first round has failed and its reaction is still running; the listener has
            // relaunched it, and this call launches again mid-round.
            press.Launch();
            Engine.Frames(3);
            // The old round's reaction must not hide the new round.
            Assert.True(press.gameObject.activeSelf);
            Engine.Frames(60);
            // After 60 more frames the second round has failed and its reaction has ended, giving
            // exactly two losses.
            Assert.False(press.gameObject.activeSelf);
            Assert.Equal(new[] { "press:lost", "press:lost" }, ends);
        }
    }
}
