using DalteLix.Host;
using UnityEngine;
using Xunit;

namespace DalteLix.Tests
{
    public class VillageJobsTests : EngineTest
    {
        public VillageJobsTests() => ClearSaves();

        public override void Dispose()
        {
            base.Dispose();
            ClearSaves();
        }

        static void ClearSaves()
        {
            SaveMgr.unloadRuntime();
            if (System.IO.Directory.Exists(Application.persistentDataPath + "/saves/"))
                System.IO.Directory.Delete(Application.persistentDataPath + "/saves/", true);
        }

        [Fact]
        public void LanternStepsRaiseTheIdleCountAndRefuseWithTooFewBuildings()
        {
            GameBoot.Start();
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0, GameBoot.Waiting());
            var rules = ScriptableObject.CreateInstance<DataLanternUnlocks>();
            rules.unlockSteps = new[]
            {
                new DataLanternUnlocks.UnlockStep { numBuildingsToUnlockStep = 0, numTiniesToUnlock = 2 },
                new DataLanternUnlocks.UnlockStep { numBuildingsToUnlockStep = 3, numTiniesToUnlock = 4 }
            };
            SetField(GuardianData.Instance, "lanternUnlocks", rules);
            var availability = new TicondLanternAvailability();

            Assert.Equal(0u, OisterActivityLantern.CurrentStep);
            Assert.Equal(0u, SaveViewEvents.CountOisif());
            Assert.True(availability.IsSatisfied());

            DebugUnlocker.unlockNextLantern();
            Assert.Equal(1u, OisterActivityLantern.CurrentStep);
            Assert.Equal(2u, SaveViewEvents.CountOisif());
            Assert.Equal(0u, SaveViewEvents.LanternThresholdCount);
            Assert.False(availability.IsSatisfied());

            DebugUnlocker.unlockNextLantern();
            DebugUnlocker.unlockNextLantern();
            Assert.Equal(3u, GlobalVillageFeatures.Instance.lanternCount);
            Assert.Equal(6u, SaveViewEvents.CountOisif());
            Assert.False(availability.IsSatisfied());
        }
    }
}
