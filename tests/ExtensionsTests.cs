/*
 * Checks geometry helper extensions on bounds, cameras, rects and edge colliders against
 * hand-worked values, with no level or save involved.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace DalteLix.Tests
{
    public class ExtensionsTests : EngineTest
    {
        [Fact]
        public void BoundsIntersectCircleTestsSidesAndCorners()
        {
            var bounds = new Bounds(Vector3.zero, new Vector3(2, 2, 0));

            // The box spans -1 to 1 on each axis, so (1.5, 0) is 0.5 from the right side: a radius
            // of 0.6 reaches it and 0.4 does not.
            Assert.True(bounds.IntersectCircle(new Vector2(1.5f, 0), 0.6f));
            Assert.False(bounds.IntersectCircle(new Vector2(1.5f, 0), 0.4f));
            // Near a corner only the distance to the corner counts: (1.5,1.5) is 0.707 away.
            Assert.True(bounds.IntersectCircle(new Vector2(1.5f, 1.5f), 0.75f));
            Assert.False(bounds.IntersectCircle(new Vector2(1.5f, 1.5f), 0.65f));
        }

        [Fact]
        public void BoundsCenteredAroundTheOriginKeepTheLargerExtentOfEachAxis()
        {
            var bounds = new Bounds();
            // From min (1, -4) and max (3, 1), the result keeps 3 on x and 4 on y, the larger
            // absolute value on each axis, mirrored around zero.
            bounds.SetMinMax(new Vector3(1, -4, 0), new Vector3(3, 1, 0));

            Bounds centered = bounds.CenterAroundOrigin();
            Assert.Equal(new Vector3(-3, -4, 0), centered.min);
            Assert.Equal(new Vector3(3, 4, 0), centered.max);
        }

        [Fact]
        public void CameraFrameHoldsWhatItSees()
        {
            // At 1600 by 900 with orthographic size 5, the frame is 10 high and 10 × 16/9 ≈ 17.78
            // wide, so x runs to ±8.888889.
            Screen.SetResolution(1600, 900, false);
            var camera = new GameObject("camera").AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 5;
            camera.transform.position = new Vector3(0, 0, -10);

            Assert.True(camera.IsWithinFrame(new Vector2(8, 4.9f)));
            // The point (9, 0) lies past 8.89, but a 2-wide box centred at 9 spans 8 to 10 and so
            // overlaps the frame.
            Assert.False(camera.IsWithinFrame(new Vector2(9, 0)));
            Assert.True(camera.IsWithinFrame(new Bounds(new Vector3(9, 0, 0), new Vector3(2, 2, 0))));

            Bounds frame = camera.FrameToWorldBounds();
            Assert.Equal(new Vector3(-8.888889f, -5, 0), frame.min);
            Assert.Equal(new Vector3(8.888889f, 5, 0), frame.max);

            // The frame is widened by 4 units before looking for a point outside it.
            var points = new List<Vector2> { new Vector2(12, 0), new Vector2(13, 0), new Vector2(0, 0) };
            // Widened by 4, the frame reaches x 12.89, so (12, 0) is inside and (13, 0), next in
            // list order, is the first point outside.
            Assert.True(camera.TryGetFirstItemOutsideOfFrame(points, out Vector2 outside));
            Assert.Equal(new Vector2(13, 0), outside);
        }

        [Fact]
        public void RectCornersAndScaling()
        {
            var rect = new Rect(2, 2, 2, 4);

            Assert.Equal(new Vector2(2, 2), rect.BottomLeft());
            Assert.Equal(new Vector2(4, 2), rect.BottomRight());
            Assert.Equal(new Vector2(2, 6), rect.TopLeft());
            Assert.Equal(new Vector2(4, 6), rect.TopRight());

            // Scaled by 2 about its centre (3, 4), the 2-by-4 rect becomes 4 by 8 and starts at
            // (1, 0).
            Rect scaled = rect.ScaleSizeBy(2);
            Assert.Equal(new Rect(1, 0, 4, 8), scaled);
            // Scaled by (2, 0.5) about the corner (2, 2), the corner stays put and the size
            // becomes 4 by 2.
            Rect fromCorner = rect.ScaleSizeBy(new Vector2(2, 0.5f), new Vector2(2, 2));
            Assert.Equal(new Rect(2, 2, 4, 2), fromCorner);
        }

        [Fact]
        public void EdgeColliderContainsPointsInsideItsClosedOutline()
        {
            var collider = new GameObject("edge").AddComponent<EdgeCollider2D>();
            collider.points = new[] { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 4), new Vector2(0, 4), new Vector2(0, 0) };
            collider.transform.position = new Vector3(10, 0, 0);

            // The outline is in local space: moved 10 to the right, it covers x 10 to 14, so (12,
            // 2) is inside while the local-looking (2, 2) and (15, 2) are not.
            Assert.True(collider.Contains(new Vector2(12, 2)));
            Assert.False(collider.Contains(new Vector2(2, 2)));
            Assert.False(collider.Contains(new Vector2(15, 2)));
        }
    }
}
