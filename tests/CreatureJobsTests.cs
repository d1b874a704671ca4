/*
 * Plays the tiny creatures through the pad and through orders: landing, walking through a region
 * connector, jumping, recruiting, go-to orders, disbanding a group and a PlayMaker group order.
 * Each test builds a level with TinyLayout, spawns tinies for the named jobs and waits frames for
 * them to settle on the ground. Only then does it select a tiny or issue orders.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class CreatureJobsTests : EngineTest
    {
        [Fact]
        public void TinyLandsWalksThroughAConnectorJumpsAndLandsAgain()
        {
            var pad = TinyLayout.Level("job/cook");
            var logs = new List<string>();
            // Log lines are collected so the connector's enter and exit messages can be checked.
            Application.logMessageReceived += (condition, stack, type) => logs.Add(condition);
            var connector = new GameObject("connector");
            // The trigger and its component are added while the object is inactive, so the
            // connector is fully set up when it is enabled.
            connector.SetActive(false);
            connector.transform.position = new Vector2(4f, 1f);
            connector.AddComponent<BoxCollider2D>().isTrigger = true;
            connector.AddComponent<RegionConnectorTrigger>();
            connector.SetActive(true);
            var tiny = TinyLayout.Tiny("job/cook", new Vector2(0f, 3f));
            var collision = tiny.GetCapacityOfType<KappaCollisionInfo>();
            var jump = tiny.GetCapacityOfType<KappaToJump>();
            // Spawned at y = 3, the tiny falls and lands at y = 0 within 60 frames.
            Engine.Frames(60);
            Assert.True(collision.IsGrounded());
            Assert.True(tiny.controller.IsAtState<MastaOnGroundInput>());
            Assert.Equal(0f, tiny.transform.position.y, 3);

            // Input reaches only the selected tiny; 60 frames of stick right carry it past the
            // connector at x = 4 into the 6..9 range.
            TinySelector.instance.setControllableSelection(tiny);
            pad.leftStick.Set(Vector2.right);
            Engine.Frames(60);
            pad.leftStick.Set(Vector2.zero);
            Engine.Frames(5);
            Assert.InRange(tiny.transform.position.x, 6f, 9f);
            Assert.Contains(logs, l => l.Contains("CONNECTOR") && l.Contains("ENTER"));
            Assert.Contains(logs, l => l.Contains("EXIT"));

            // Two jump presses come 20 frames apart. After the second the tiny is midair above y =
            // 3 with no jump left, and within 150 frames it lands and can jump again.
            pad.buttonSouth.Press();
            pad.buttonSouth.Release();
            Engine.Frames(20);
            pad.buttonSouth.Press();
            pad.buttonSouth.Release();
            Engine.Frames(5);
            Assert.True(tiny.controller.IsAtState<MastaOnMidairInput>());
            Assert.False(collision.IsGrounded());
            Assert.False(jump.CanJump());
            Assert.True(tiny.transform.position.y > 3f);

            Engine.Frames(150);
            Assert.True(collision.IsGrounded());
            Assert.True(tiny.controller.IsAtState<MastaOnGroundInput>());
            Assert.True(jump.CanJump());
            Assert.Equal(0f, tiny.transform.position.y, 3);
        }

        [Fact]
        public void DpadEastRecruitsTheNearestIdleTiny()
        {
            var pad = TinyLayout.Level("job/cook", "job/sage");
            var leader = TinyLayout.Tiny("job/cook", new Vector2(0f, 0.1f));
            var idle = TinyLayout.Tiny("job/sage", new Vector2(1.5f, 0.1f));
            Engine.Frames(30);
            // Recruitment is unlocked first; the dpad east press then recruits the idle tiny 1.5
            // units from the leader.
            new TicoutUnlockRecruitment().Execute();
            TinySelector.instance.setControllableSelection(leader);

            pad.dpad.right.Press();
            Engine.Frame();
            pad.dpad.right.Release();
            Engine.Frames(60);
            Assert.True(leader.GetCapacityOfType<KappaToRecruit>().IsLeader());
            Assert.True(leader.GetCapacityOfType<KappaCircusProxy>().Contains(idle));
        }

        [Fact]
        public void GoToOrderReachesItsTargetAndCallsBack()
        {
            TinyLayout.Level("job/cook");
            var tiny = TinyLayout.Tiny("job/cook", new Vector2(0f, 0.1f));
            Engine.Frames(30);
            var target = new GameObject("target").transform;
            target.position = new Vector2(5f, 0f);
            bool done = false;
            new TicoutOrderToGoTo { brainToOrder = BrainSelector.ByReference(tiny), destination = target }.Execute(() => done = true);
            // Frames run until the callback fires, up to 600, so a stuck order fails the test
            // instead of hanging it.
            for (int i = 0; i < 600 && !done; i++)
            {
                Engine.Frame();
            }
            Assert.True(done);
            Assert.InRange(tiny.transform.position.x, 4f, 6f);
        }

        [Fact]
        public void DisbandingAGroupOfThreeFromItsLastMemberSendsEveryoneHome()
        {
            TinyLayout.Level("job/cook", "job/sage");
            var a = TinyLayout.Tiny("job/cook", new Vector2(0f, 0.1f)).GetCapacityOfType<KappaCircusProxy>();
            var b = TinyLayout.Tiny("job/sage", new Vector2(1f, 0.1f)).GetCapacityOfType<KappaCircusProxy>();
            var c = TinyLayout.Tiny("job/cook", new Vector2(2f, 0.1f)).GetCapacityOfType<KappaCircusProxy>();
            Engine.Frames(30);
            // After two absorbs all three tinies share one group, so c counts 3; disbanding from
            // that last member puts every tiny back in a group of one.
            a.Absorb(b);
            a.Absorb(c);
            Assert.Equal(3, c.Count());

            c.Disband();
            Assert.Equal(1, a.Count());
            Assert.Equal(1, b.Count());
            Assert.Equal(1, c.Count());
        }

        [Fact]
        public void GroupGoTosFinishWhenThereAreMorePositionsThanMembers()
        {
            TinyLayout.Level("job/cook");
            var tiny = TinyLayout.Tiny("job/cook", new Vector2(0f, 0.1f));
            Engine.Frames(30);
            TinySelector.instance.setControllableSelection(tiny);
            var first = new GameObject("first").transform;
            first.position = new Vector2(3f, 0f);
            var second = new GameObject("second").transform;
            second.position = new Vector2(5f, 0f);
            var fsm = new GameObject("orders").AddComponent<PlayMakerFSM>();
            // Two positions are given to a single selected tiny; the state must still finish so
            // that the FINISHED transition reaches done.
            fsm.Fsm.AddState("go", new GroupOrderGoTos { positions = new[] { first, second } });
            fsm.Fsm.AddState("done");
            fsm.Fsm.AddTransition("go", "FINISHED", "done");

            Engine.Frames(600);
            Assert.Equal("done", fsm.Fsm.ActiveStateName);
        }
    }
}
