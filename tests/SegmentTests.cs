/*
 * Checks that ExtendedMath.AreSegmentsIntersect reports segments that properly cross, but not
 * segments that only touch at an endpoint.
 */
using DalteLix.Newton;
using UnityEngine;
using Xunit;

namespace DalteLix.Tests
{
    public class SegmentTests : EngineTest
    {
        [Fact]
        public void TouchingSegmentsDoNotCross()
        {
            var s1 = (new Vector2(0, 0), new Vector2(2, 0));

            // This segment crosses s1 at its midpoint (1, 0), so each segment passes through the
            // other's interior.
            Assert.True(ExtendedMath.AreSegmentsIntersect(s1, (new Vector2(1, -1), new Vector2(1, 1))));
            // End to end, and in a T.
            Assert.False(ExtendedMath.AreSegmentsIntersect(s1, (new Vector2(2, 0), new Vector2(3, 1))));
            Assert.False(ExtendedMath.AreSegmentsIntersect(s1, (new Vector2(1, 0), new Vector2(1, 1))));
        }
    }
}
