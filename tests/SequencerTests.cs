/*
 * Checks that a marker set through an FSM sequencer survives a save, quit and reload. After the
 * reload, a fresh sequencer whose FSM only tests the marker must still branch to its yes state.
 * Sequence builds its objects inactive and activates the root last, so every component, state and
 * transition is in place before the objects wake.
 */
using System.IO;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class SequencerTests : EngineTest
    {
        /// <summary>
        /// A sequencer and its FSM as a scene holds them: the FSM on a child, sets the marker (or
        /// not), then branches on it to "yes" or "no".
        /// </summary>
        static PlayMakerFSM Sequence(string marker, bool set, out FsmSequencer sequencer)
        {
            var root = new GameObject("sequencer");
            root.SetActive(false);
            sequencer = root.AddComponent<FsmSequencer>();
            sequencer.serial.instanceSuffix = "elder";
            var fsm = new GameObject("fsm").AddComponent<PlayMakerFSM>();
            fsm.transform.SetParent(root.transform);
            sequencer.fsm = fsm;
            if (set)
            {
                fsm.Fsm.AddState("set", new MakerSequencerSet { marker = marker });
            }
            fsm.Fsm.AddState("has", new MakerSequencerHas { marker = marker, isSatisfied = FsmEvent.GetFsmEvent("HAS"), isNotSatisfied = FsmEvent.GetFsmEvent("HASNT") });
            fsm.Fsm.AddState("yes");
            fsm.Fsm.AddState("no");
            if (set)
            {
                fsm.Fsm.AddTransition("set", "FINISHED", "has");
            }
            fsm.Fsm.AddTransition("has", "HAS", "yes");
            fsm.Fsm.AddTransition("has", "HASNT", "no");
            root.SetActive(true);
            return fsm;
        }

        [Fact]
        public void MarkerSetIsReadBackAfterASave()
        {
            SaveMgr.runtimeBoot();

            PlayMakerFSM fsm = Sequence("met.elder", true, out FsmSequencer sequencer);
            // Two hundred frames give the FSM time to run the set state and then the has state.
            Engine.Frames(200);
            Assert.Equal("yes", fsm.Fsm.ActiveStateName);

            SaveQuitAndReload();
            // Destroys the first sequencer so that only the rebuilt one can reach yes.
            Object.Destroy(sequencer.gameObject);

            // With set false, nothing in this FSM writes the marker, so reaching yes can only come
            // from the reloaded save.
            fsm = Sequence("met.elder", false, out _);
            Engine.Frames(10);
            Assert.Equal("yes", fsm.Fsm.ActiveStateName);
        }
    }
}
