using DalteLix.Host;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class StandInJobsTests : EngineTest
    {
        [Fact]
        public void ScreenTransitionCoversToBlackAndRevealsToEmpty()
        {
            GameBoot.Start();
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0, GameBoot.Waiting());
            var fade = CircleFadeTransition.instance;
            var pivot = new GameObject("pivot").transform;

            var cover = fade.asyncFadeToTransform(pivot, CircleFadeTransition.COVER);
            Engine.Frames(90);
            Assert.True(cover.Status == Cysharp.Threading.Tasks.UniTaskStatus.Succeeded);
            Assert.True(fade.IsBlackScreen);

            var reveal = fade.asyncFadeToTransform(pivot, CircleFadeTransition.REVEAL);
            Engine.Frames(90);
            Assert.True(reveal.Status == Cysharp.Threading.Tasks.UniTaskStatus.Succeeded);
            Assert.True(fade.IsEmptyScreen);
        }
    }
}
