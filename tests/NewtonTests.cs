/*
 * Checks three parts of the physics helpers: projectile maximum height with and without drag,
 * segment intersection that counts only strict crossings, and the rope simulation. The rope tests
 * check that the end particles stay pinned, that a rope spanning its anchors settles nearly taut,
 * and that a rope longer than its span sags below them.
 */
using DalteLix.Newton;
using UnityEngine;
using Xunit;

namespace DalteLix.Tests
{
    public class NewtonTests
    {
        [Fact]
        public void MotionMaxHeightWithAndWithoutDrag()
        {
            // Without drag the height is v² / (2g): 100 / 19.62 ≈ 5.0968. A drag of 0.1 lowers it
            // by about 0.3464, and both values are compared to three decimals.
            Assert.Equal(5.0968f, Newton.Newton.MotionMaxHeight(-9.81f, 10f), 3);
            Assert.Equal(5.0968f - 0.3464f, Newton.Newton.MotionMaxHeight(-9.81f, 10f, 0.1f), 3);
        }

        [Fact]
        public void OnlyStrictCrossingsIntersect()
        {
            var s1 = (new Vector2(0, 0), new Vector2(2, 2));

            Assert.True(ExtendedMath.AreSegmentsIntersect(s1, (new Vector2(0, 2), new Vector2(2, 0))));
            // The vertical segment at x = 3 lies past the end of s1 at (2, 2), so it never meets
            // it.
            Assert.False(ExtendedMath.AreSegmentsIntersect(s1, (new Vector2(3, 0), new Vector2(3, 3))));
            // Overlapping colinear segments are not a crossing.
            Assert.False(ExtendedMath.AreSegmentsIntersect(s1, (new Vector2(1, 1), new Vector2(3, 3))));
        }

        [Fact]
        public void RopeSettlesBetweenItsAnchors()
        {
            var rope = new Rope(10);
            rope.initWithNumParticles(5, 1f, new Vector2(0, 0), new Vector2(4, 0));

            // After 2000 steps the middle particle's position is recorded, and it must be
            // unchanged ten steps later, which shows the rope has come to rest; a length between 4
            // and 4.1 with anchors 4 apart means it ends up almost taut.
            rope.simulateNSteps(2000, 0.02f);
            float settledLength = rope.getRopeLength();
            Vector2 middle = rope.particles[2].position;
            rope.simulateNSteps(10, 0.02f);

            Assert.Equal(new Vector2(0, 0), rope.particles[0].position);
            Assert.Equal(new Vector2(4, 0), rope.particles[4].position);
            Assert.Equal(middle, rope.particles[2].position);
            Assert.InRange(settledLength, 4f, 4.1f);
            Assert.Equal(2f, middle.x, 2);
        }

        [Fact]
        public void SlackRopeHangsUnderGravity()
        {
            var rope = new Rope(20);
            // Six units of rope over a three-unit span leave slack. The test expects 6 particles,
            // a middle particle more than one unit below the anchors, and the last particle still
            // at (3, 0).
            rope.initWithLength(6f, 1f, new Vector2(0, 0), new Vector2(3, 0));

            rope.simulateToReachRestPosition(0.02f);

            Assert.Equal(6, rope.getNumParticles());
            Assert.True(rope.particles[3].position.y < -1f);
            Assert.Equal(new Vector2(3, 0), rope.particles[5].position);
        }
    }
}
