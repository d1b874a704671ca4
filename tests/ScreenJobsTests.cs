using DalteLix.Host;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class ScreenJobsTests : EngineTest
    {
        [Fact]
        public void LoadingScreenShowsWhileAnyOwnerHoldsItAndCyclesItsDots()
        {
            GameBoot.Start();
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0);
            var loading = TinyScreenLoading.instance;
            Assert.False(loading.isVisible());

            object scene = new object(), save = new object();
            TinyScreenLoading.lockSet(scene);
            TinyScreenLoading.lockSet(scene);
            TinyScreenLoading.lockSet(save);
            Assert.True(loading.isVisible());

            var seen = new System.Collections.Generic.HashSet<string>();
            for (int i = 0; i < 40; i++)
            {
                Engine.Frame();
                seen.Add(loading.fieldDots.text);
            }
            Assert.Equal(new[] { ".", "..", "..." }, new System.Collections.Generic.SortedSet<string>(seen));

            TinyScreenLoading.lockRelease(scene);
            Assert.True(loading.isVisible());
            TinyScreenLoading.lockRelease(save);
            Assert.False(loading.isVisible());
        }
    }
}
