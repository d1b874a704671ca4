/*
 * Boots the game and requires the home menu within 3600 frames with a save present; on failure the
 * message reports what the boot still waits on.
 */
using DalteLix.Host;
using Xunit;

namespace DalteLix.Tests
{
    public class BootTests : EngineTest
    {
        [Fact]
        public void BootReachesTheHomeMenu()
        {
            GameBoot.Start();

            int frame = GameBoot.RunUntilHomeMenu(3600);

            Assert.True(frame > 0, "no home menu; waiting on: " + GameBoot.Waiting());
            Assert.True(SaveMgr.HasSave);
        }
    }
}
