/*
 * Tests MakerFsmLaunchEvent as a state action: a launcher FSM sends OPEN to a door FSM it
 * references directly and later CLOSE to one it finds by GameObject name. After each send the
 * launcher moves on through FINISHED.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class PlayMakerTests : EngineTest
    {
        [Fact]
        public void LaunchEventReachesTheTargetFsmThenFinishes()
        {
            var door = new GameObject("door");
            // The door starts inactive so the test can show that the action activates it before
            // sending.
            door.SetActive(false);
            var doorFsm = door.AddComponent<PlayMakerFSM>();
            doorFsm.Fsm.AddState("closed");
            doorFsm.Fsm.AddState("open");
            doorFsm.Fsm.AddTransition("closed", "OPEN", "open");
            doorFsm.Fsm.AddTransition("open", "CLOSE", "closed");

            var launcher = new GameObject("launcher").AddComponent<PlayMakerFSM>();
            launcher.Fsm.AddState("open door", new MakerFsmLaunchEvent { fsm = doorFsm, eventName = "OPEN" });
            launcher.Fsm.AddState("wait");
            launcher.Fsm.AddState("close door", new MakerFsmLaunchEvent { fsmGameObjectName = "door", eventName = "CLOSE" });
            launcher.Fsm.AddState("done");
            launcher.Fsm.AddTransition("open door", "FINISHED", "wait");
            launcher.Fsm.AddTransition("wait", "GO", "close door");
            launcher.Fsm.AddTransition("close door", "FINISHED", "done");

            // A single frame is expected to carry the launcher from "open door" to "wait"; only
            // the GO event leaves "wait".
            Engine.Frame();

            // The inactive target is switched on before it gets the event.
            Assert.True(door.activeSelf);
            Assert.Equal("open", doorFsm.Fsm.ActiveStateName);
            Assert.Equal("wait", launcher.Fsm.ActiveStateName);

            // Found by its object's name.
            launcher.SendEvent("GO");
            Assert.Equal("closed", doorFsm.Fsm.ActiveStateName);
            Assert.Equal("done", launcher.Fsm.ActiveStateName);
        }
    }
}
