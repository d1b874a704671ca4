/*
 * Runs Tico outcomes and conditions on the engine test host and checks that each one completes. It
 * posts a postcard, unlocks a wheel slot and sets a music parameter on a booted save. It checks
 * that the camera focus-point and landlord-linkage outcomes still finish with nothing to act on,
 * that a PlayMaker-wrapped overlay outcome ends its state, and that the powers condition applies
 * its any-or-all rule. Tests that read save data first boot the runtime save and let frames pass.
 */
using System.IO;
using Cysharp.Threading.Tasks;
using DalteLix.Tico;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class TicoTests : EngineTest
    {
        [Fact]
        public void OutcomesReportDone()
        {
            SaveMgr.runtimeBoot();
            Engine.Frames(200);

            UniTask sent = new TicoutPostcard { postOfficeUid = "PO&fsms", postcardUid = "tico_sent" }.ExecuteAsync();
            UniTask both = new TicoutUnlockWheelSlot { unlockIncrement = true, unlockTotal = 2 }.ExecuteAsync();
            var forestPhase = new FmodWrapper.MusicParams { biomeName = SdStatics.FMODBiome.forest, biomeState = SdStatics.FMODBiomeState.phase_3 };
            UniTask music = new TicoutSetMusicParameter { musicParams = forestPhase }.ExecuteAsync();
            // All three tasks are started before this one frame, so each has to finish within it
            // for the status checks below to pass.
            Engine.Frame();

            Assert.Equal(UniTaskStatus.Succeeded, sent.Status);
            Assert.True(SaveViewEvents.PostFsms.hasPostcard("tico_sent"));
            Assert.Equal(UniTaskStatus.Succeeded, both.Status);
            Assert.Equal(UniTaskStatus.Succeeded, music.Status);
            // The biome array is indexed by the enum's integer value, so the forest entry should
            // hold the phase the music outcome set.
            Assert.Equal(SdStatics.FMODBiomeState.phase_3, FmodWrapper.Wrapper.Biomes.biomes[(int)SdStatics.FMODBiome.forest].phase);

            // Run fire-and-forget, an outcome gets no callback.
            TicoUtility.ExecuteAll(new Ticout[] { new TicoutStartDialog() });

            // The PlayMaker wrapper finishes its state once the overlay is asked for.
            var fsm = new GameObject("fsm").AddComponent<PlayMakerFSM>();
            fsm.Fsm.AddState("open", new TicoutMakerOpenOverlay { overlay = TiniesOverlays.credits });
            fsm.Fsm.AddState("done");
            fsm.Fsm.AddTransition("open", "FINISHED", "done");
            // Two frames let the FSM run the wrapped action and follow its FINISHED transition.
            Engine.Frames(2);
            Assert.Equal("done", fsm.Fsm.ActiveStateName);
        }

        [Fact]
        public void FocusPointStepsWithNoTargetGroupReportDone()
        {
            UniTask added = new TicoutAddCameraFocusPoint { useGameCamera = false }.ExecuteAsync();
            UniTask removed = new TicoutRemoveCameraFocusPoint { useGameCamera = false }.ExecuteAsync();
            Engine.Frames(2);
            Assert.Equal(UniTaskStatus.Succeeded, added.Status);
            Assert.Equal(UniTaskStatus.Succeeded, removed.Status);
        }

        [Fact]
        public void LandlordLinkageWithNoTinySelectedReportsDone()
        {
            // ByReference(null) gives a selector with no tiny, so the outcome has nothing to link
            // and is still expected to succeed.
            UniTask linked = new TicoutSetLandlordLinkage { brain = BrainSelector.ByReference(null), link = true }.ExecuteAsync();
            Engine.Frame();
            Assert.Equal(UniTaskStatus.Succeeded, linked.Status);
        }

        [Fact]
        public void PowersConditionNeedsOneUnlockedPowerOrAllOfThem()
        {
            SaveMgr.runtimeBoot();
            Engine.Frames(120);
            GlobalGameplayFeatures.Instance.featsJobs.unlock(GameplayFeaturePower.powerDiver);

            var any = new TicondPowersUnlocked { powers = GameplayFeaturePower.powerGrappler | GameplayFeaturePower.powerMiner };
            var all = new TicondPowersUnlocked { powers = GameplayFeaturePower.powerDiver | GameplayFeaturePower.powerMiner, all = true };
            // Only the diver is unlocked. The any-condition wants the grappler or the miner, and
            // neither is unlocked. The all-condition also needs the miner. Once the miner is
            // unlocked, the miner alone satisfies the first, and diver plus miner satisfy the
            // second.
            Assert.False(any.IsSatisfied());
            Assert.False(all.IsSatisfied());

            GlobalGameplayFeatures.Instance.featsJobs.unlock(GameplayFeaturePower.powerMiner);
            Assert.True(any.IsSatisfied());
            Assert.True(all.IsSatisfied());
        }
    }
}
