/*
 * Plays dialogs through the dialog manager against a view and camera rig built by hand. The tests
 * check line-by-line typing and advancing on the south button, that the dialog absorbs the pad,
 * the played mark, reactors to a played dialog, the talker-focus camera, and dialogs that do not
 * exist. LayDialogView runs before any dialog is called, so the manager finds the view on the
 * common UI and the dialog camera on the rig. Tap gives each button edge its own frame.
 */
using DalteLix.Host;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class DialogTests : EngineTest
    {
        /// <summary>
        /// An empty behaviour whose only job is to host the coroutine in the last test.
        /// </summary>
        public class Waiter : MonoBehaviour { }

        static void Tap(Gamepad pad)
        {
            // Press and release fall in separate frames, so each edge is seen on its own.
            pad.buttonSouth.Press();
            Engine.Frame();
            pad.buttonSouth.Release();
            Engine.Frame();
        }

        /// <summary>
        /// The dialog view under the common UI, and the camera rig with the dialog vcam, off.
        /// </summary>
        static UiDialog LayDialogView()
        {
            var ui = GameBoot.Root("ui.dialog");
            ui.transform.SetParent(CommonUiMgr.instance.transform, false);
            var view = ui.AddComponent<UiDialog>();
            ui.AddComponent<Canvas>();
            view.dialogText = GameBoot.Child<TMPro.TextMeshProUGUI>(ui, "text");
            view.dialogBackground = GameBoot.Child<UnityEngine.UI.Image>(ui, "background");
            view.biomeBackgrounds = ScriptableObject.CreateInstance<DialogUiBackgrounds>();
            // Four empty sprite slots serve as the biome backgrounds.
            SetField(view.biomeBackgrounds, "bkgs_img", new Sprite[4]);
            // The skip hint is bound to the "valid" verb on the south button, the button Tap
            // presses.
            view.skipButton = GameBoot.Hint(ui, "skip", GameBoot.Verb("valid", InputButtons.PAD_SOUTH));
            CommonUiMgr.instance.dialog = view;
            ui.SetActive(true);
            var rig = GameBoot.Root("camera.rig");
            var vcam = GameBoot.Child<Cinemachine.CinemachineVirtualCamera>(rig, "vcam.dialog");
            // The dialog camera starts off; the focus test checks that a dialog turns it on and
            // then off again.
            vcam.enabled = false;
            SetField(rig.AddComponent<CameraResourcesLocator>(), "_dialogVCam", vcam);
            rig.SetActive(true);
            return view;
        }

        [Fact]
        public void ADialogPlaysLineByLineOnTheVerbAndIsMarkedPlayed()
        {
            GameBoot.Start();
            var exceptions = new System.Collections.Generic.List<string>();
            // Exceptions are logged, not thrown, so they are collected here and checked to be
            // empty at the end.
            Application.logMessageReceived += (message, trace, type) => { if (type == LogType.Exception) exceptions.Add(message); };
            var pad = InputSystem.AddDevice<Gamepad>("XInputControllerWindows");
            var view = LayDialogView();
            // Waits up to 3600 frames for the home menu; on failure, the message comes from
            // GameBoot.Waiting.
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0, GameBoot.Waiting());

            SignatureTiny.GetDataBySub("job/diver").ui = new SignatureUi();
            var greeting = ScriptableObject.CreateInstance<DataTiniesDialog>();
            greeting.name = "elder_greeting";
            greeting.lines = new[] { new DataTiniesDialogLine("village_levelup") { talker = "job/diver" }, new DataTiniesDialogLine("biome_forest") { talker = "job/diver" } };
            // The dialog is registered under "dialogs/" plus its name, the path used for the uid
            // passed below.
            Resources.Register("dialogs/elder_greeting", greeting);

            bool done = false;
            TiniesDialogMgr.Instance.callDialogByUid("elder_greeting", DataDialogParameters.Default, () => done = true);
            // The dialog is marked played as soon as it is called, before any line shows.
            Assert.True(TiniesDialogMgr.Instance.isDialogPlayed("elder_greeting"));
            Engine.Frames(6);
            Assert.Equal("The village grows!", view.dialogText.text);
            // Six frames in, the first line is still typing: only 1 to 5 of its 18 characters are
            // visible.
            Assert.InRange(view.dialogText.maxVisibleCharacters, 1, 5);

            // The dialog absorbs the pad: the home menu beneath keeps its focus.
            var continueButton = System.Array.Find(Object.FindObjectsByType<HomeButton>(FindObjectsSortMode.None), b => b.name == "Btn_CONTINUE");
            Assert.True(continueButton.Focused);
            pad.dpad.down.Press();
            pad.dpad.down.Release();
            Assert.True(continueButton.Focused);

            // The first tap finishes typing the line at all 18 characters; the second moves to
            // "Forest", which then types out its 6 characters within 30 frames.
            Tap(pad);
            Assert.Equal("The village grows!".Length, view.dialogText.maxVisibleCharacters);
            Tap(pad);
            Assert.Equal("Forest", view.dialogText.text);
            Engine.Frames(30);
            Assert.Equal(6, view.dialogText.maxVisibleCharacters);
            Assert.False(done);
            // The last tap ends the dialog at once, but the completion callback runs only during
            // the 70 frames that follow.
            Tap(pad);
            Assert.False(TiniesDialogMgr.Instance.IsAnyDialogLive);
            Engine.Frames(70);
            Assert.True(done);

            bool unknown = false;
            // An unknown uid calls back at once and logs no exception.
            TiniesDialogMgr.Instance.callDialogByUid("no_such_dialog", DataDialogParameters.Default, () => unknown = true);
            Assert.True(unknown);
            Assert.Empty(exceptions);
        }

#pragma warning disable CS0612 // PostalReactDialog is marked obsolete.
        [Fact]
        public void AReactorToADialogRunsItsOutcomesAtTheEndOfThatDialogOnly()
        {
            // No dialog view is built here: marking a dialog played is enough to trigger the
            // reactor.
            SaveMgr.runtimeBoot();
            Engine.Frames(120);
            var reactor = new GameObject("reactor").AddComponent<PostalReactDialog>();
            reactor.dialogUid = "elder_greeting";
            reactor.outcomes = new DalteLix.Tico.Ticout[] { new TicoutPostcard { postOfficeUid = PostOffice.uid_globals, postcardUid = "elder.greeted" } };
            // The refresh runs after the reactor is created so that the post office includes it.
            PostOffice.mailboxes.refreshCandidates();

            // Marking a different dialog leaves the postcard unsent; only the matching uid sends
            // it.
            TiniesDialogMgr.MarkDialogAsPlayed("elder_farewell");
            Assert.False(SaveViewEvents.PostGlobals.hasPostcard("elder.greeted"));
            TiniesDialogMgr.MarkDialogAsPlayed("elder_greeting");
            Assert.True(SaveViewEvents.PostGlobals.hasPostcard("elder.greeted"));
        }
#pragma warning restore CS0612

        [Fact]
        public void AFocusTalkerDialogHoldsItsCameraOnTheSpeakerUntilItEnds()
        {
            var pad = TinyLayout.Level();
            var view = LayDialogView();
            SignatureTiny.GetDataBySub("job/diver").ui = new SignatureUi();
            // The diver stands at x 6, so a dialog camera x of 6 shows that the camera moved to
            // the talker.
            var diver = TinyLayout.Tiny("job/diver", new Vector2(6f, 0f));
            Engine.Frames(30);
            var talk = ScriptableObject.CreateInstance<DataTiniesDialog>();
            talk.name = "diver_talk";
            talk.lines = new[] { new DataTiniesDialogLine("biome_forest") { talker = "job/diver" } };
            Resources.Register("dialogs/diver_talk", talk);

            TiniesDialogMgr.Instance.callDialogByUid("diver_talk", new DataDialogParameters { focusTalker = true }, null);
            Engine.Frames(6);
            var vcam = CameraResourcesLocator.instance.dialogVCam;
            Assert.Equal("Forest", view.dialogText.text);
            Assert.True(vcam.enabled);
            // The positions are compared to two decimal places.
            Assert.Equal(diver.position.x, vcam.transform.position.x, 2);

            // The dialog has one line, so the first tap finishes typing and the second ends the
            // dialog and turns the dialog camera off.
            Tap(pad);
            Tap(pad);
            Assert.False(TiniesDialogMgr.Instance.IsAnyDialogLive);
            Assert.False(vcam.enabled);
        }

        [Fact]
        public void WaitingOnAMissingDialogEnds()
        {
            bool done = false;
            System.Collections.IEnumerator wait()
            {
                // An empty uid names no dialog, yet the coroutine still moves past the yield
                // within three frames.
                yield return TiniesDialogMgr.Instance.callDialogByUidAsync("");
                done = true;
            }
            new GameObject("waiter").AddComponent<Waiter>().StartCoroutine(wait());
            Engine.Frames(3);
            Assert.True(done);
        }
    }
}
