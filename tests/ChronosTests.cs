/*
 * Checks that Chronos pushes its clamped time scale to each subscriber together with the ratio to
 * the previous scale.
 */
using System.Collections.Generic;
using DalteLix.Chronos;
using Xunit;

namespace DalteLix.Tests
{
    public class ChronosTests : EngineTest
    {
        class Chronide : IChronide
        {
            public readonly List<(float value, float rate)> calls = new List<(float, float)>();

            public void SetTimeScale(float value, float variationRate) => calls.Add((value, variationRate));
        }

        [Fact]
        public void SubscribersFollowTheClampedTimeScaleUntilUnsubscribed()
        {
            var chronos = Chronos.Chronos.instance;
            var chronide = new Chronide();

            chronos.Subscribe(chronide);
            chronos.Subscribe(chronide);
            chronos.SetTimeScale(0.5f);
            chronos.SetTimeScale(0.5f);
            chronos.SetTimeScale(0.25f);
            chronos.SetTimeScale(0f);
            chronos.Unsubscribe(chronide);
            chronos.SetTimeScale(2f);

            // Each call is (scale, new / old). Subscribing sends (1, 1) once despite the
            // duplicate, and the repeated 0.5 sends nothing. 0 is clamped to 0.0001, giving 0.0001
            // / 0.25 = 0.0004, and unsubscribing resets the subscriber to 1 with 1 / 0.0001 =
            // 10000. The later 2 is not delivered, and the scale reads 1.
            Assert.Equal(new List<(float, float)> { (1f, 1f), (0.5f, 0.5f), (0.25f, 0.5f), (0.0001f, 0.0004f), (1f, 10000f) }, chronide.calls);
            Assert.Equal(1f, chronos.GetTimeScale());
        }
    }
}
