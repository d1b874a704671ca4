/*
 * Runs hand-built PlayMaker state machines against the post office after the save runtime has
 * booted. A postcard sent by one FSM moves a listening FSM and wakes a waiting state, and a
 * postcard selector activates the cinematics that are posted but not marked done. Each test boots
 * the runtime and waits 120 frames before it uses the post office.
 */
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class PlayMakerJobsTests : EngineTest
    {
        [Fact]
        public void AWaitHoldsUntilAPostcardIsSentThenAListenerMovesOnIt()
        {
            SaveMgr.runtimeBoot();
            Engine.Frames(120);

            var waiter = new GameObject("waiter").AddComponent<PlayMakerFSM>();
            waiter.Fsm.AddState("wait", new MakerWaitForPostcard { postcard = "gate.open" });
            waiter.Fsm.AddState("through");
            // The wait state leaves through FINISHED once its postcard exists.
            waiter.Fsm.AddTransition("wait", "FINISHED", "through");

            var listener = new GameObject("listener").AddComponent<PlayMakerFSM>();
            listener.Fsm.AddState("closed");
            listener.Fsm.AddState("open");
            listener.Fsm.AddTransition("closed", "gate.open", "open");

            var sender = new GameObject("sender").AddComponent<PlayMakerFSM>();
            sender.Fsm.AddState("idle");
            // Per the asserts below, this send both stores gate.open as a globals postcard and
            // delivers it as an event to the gathered FSMs.
            sender.Fsm.AddState("send", new SendPostcard { miomeUid = "globals", eventName = "gate.open", deliverEventToMailbox = true });
            sender.Fsm.AddTransition("idle", "GO", "send");

            Engine.Frames(30);
            // Thirty frames without the postcard leave both machines in their first states.
            Assert.Equal("wait", waiter.Fsm.ActiveStateName);
            Assert.Equal("closed", listener.Fsm.ActiveStateName);

            // As gameplay starts, the post office gathers the scene's FSMs.
            PostOffice.mailboxes.refreshCandidates();
            sender.SendEvent("GO");
            // The listener moves within the SendEvent call, while the waiter needs the next frame
            // to see the postcard.
            Assert.Equal("open", listener.Fsm.ActiveStateName);

            Engine.Frame();
            Assert.Equal("through", waiter.Fsm.ActiveStateName);
            Assert.True(PostOffice.fetchPost("globals").hasPostcard("gate.open"));
        }

        [Fact]
        public void ThePostcardSelectorStartsEveryPostedCinematicThatIsNotDoneWhenAllValidsAreOn()
        {
            SaveMgr.runtimeBoot();
            Engine.Frames(120);
            var cine = PostOffice.fetchPost(PostOffice.uid_cine);
            // "farewell_done" is posted alongside "farewell", and the asserts below show that the
            // farewell FSM then stays off.
            foreach (string postcard in new[] { "intro", "feast", "farewell", "farewell_done" })
                cine.sendPostcard(postcard);

            var selector = new GameObject("cinematics");
            selector.SetActive(false);
            var fsms = new System.Collections.Generic.List<PlayMakerFSM>();
            foreach (string name in new[] { "intro", "feast", "farewell" })
            {
                var fsm = new GameObject(name).AddComponent<PlayMakerFSM>();
                fsm.transform.SetParent(selector.transform, false);
                // Each cinematic starts inactive under an inactive selector, so any FSM that ends
                // up on was activated by the selector.
                fsm.gameObject.SetActive(false);
                fsms.Add(fsm);
            }
            var selection = selector.AddComponent<FSMSelectorPostcard>();
            selection.fsms = fsms.ToArray();
            selection.activateAllValids = true;
            selector.SetActive(true);
            Engine.Frames(5);

            Assert.True(fsms[0].gameObject.activeSelf);
            Assert.True(fsms[1].gameObject.activeSelf);
            // "intro" and "feast" have no _done postcard and are started; "farewell" has one and
            // stays off.
            Assert.False(fsms[2].gameObject.activeSelf);
        }
    }
}
