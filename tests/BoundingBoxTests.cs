/*
 * Checks the 2D bounding box types: an axis-aligned box, a box that turns with its transform, and
 * a box fitted to sprite renderers. Box creates each one, sets its size and places it, and the
 * tests then query containment, overlap and ray hits, or resize the box.
 */
using UnityEngine;
using Xunit;

namespace DalteLix.Tests
{
    public class BoundingBoxTests : EngineTest
    {
        static T Box<T>(string name, Vector2 size, Vector3 position) where T : BoundingBox
        {
            var box = new GameObject(name).AddComponent<T>();
            box.setBoxSize(size);
            box.transform.position = position;
            return box;
        }

        [Fact]
        public void BoundsBoxContainsOverlapsAndHitsRays()
        {
            var a = Box<BoundingBoxBounds>("a", new Vector2(2, 2), Vector3.zero);
            // b spans x 0.7..1.7 against a's -1..1, so they overlap; its z of 5 plays no part.
            var b = Box<BoundingBoxBounds>("b", Vector2.one, new Vector3(1.2f, 0, 5));

            Assert.True(a.contains(new Vector2(0.9f, -0.9f)));
            Assert.False(a.contains(new Vector2(1.1f, 0)));
            Assert.True(a.overlaps(b));
            // At x = 2, b spans 1.5..2.5 and no longer touches a.
            b.transform.position = new Vector3(2, 0, 0);
            Assert.False(a.overlaps(b));
            Assert.True(a.intersectRay(new Vector2(-5, 0.5f), Vector2.right));
            Assert.False(a.intersectRay(new Vector2(-5, 3), Vector2.right));
        }

        [Fact]
        public void ContainsYSpansBottomToTop()
        {
            var box = Box<BoundingBoxBounds>("box", new Vector2(2, 1), new Vector3(7, 0, 0));

            // Fitting y from 1 to 4 gives a height of 3 centred at 2.5, and keeps x and the width.
            box.containsY(4, 1);

            Assert.Equal(3f, box.getBoxSize().y);
            Assert.Equal(2f, box.getBoxSize().x);
            Assert.Equal(new Vector3(7, 2.5f, 0), box.transform.position);
            Assert.Equal(4f, box.wTop, 4);
            Assert.Equal(1f, box.wBot, 4);
        }

        [Fact]
        public void MatrixBoxTurnsWithItsTransform()
        {
            var box = Box<BoundingBoxMatrix>("rotated", new Vector2(4, 1), Vector3.zero);
            // Turned 90 degrees, the 4 by 1 box covers x -0.5..0.5 and y -2..2, so points and rays
            // are tested against that rotated extent.
            box.transform.rotation = Quaternion.Euler(0, 0, 90);

            Assert.True(box.contains(new Vector2(0, 1.8f)));
            Assert.False(box.contains(new Vector2(1.8f, 0)));
            Assert.True(box.intersectRay(new Vector2(-5, 1.5f), Vector2.right));
            Assert.False(box.intersectRay(new Vector2(-5, 2.5f), Vector2.right));

            var inside = Box<BoundingBoxBounds>("inside", Vector2.one, new Vector3(0, -1.5f, 0));
            // inside spans y -2..-1 and so touches the rotated box, while outside spans x 1..2,
            // beyond the rotated box's 0.5 edge.
            var outside = Box<BoundingBoxBounds>("outside", Vector2.one, new Vector3(1.5f, 0, 0));
            Assert.True(box.overlaps(inside));
            Assert.False(box.overlaps(outside));
            // A bounds box hands the test to the rotated box.
            Assert.True(inside.overlaps(box));
        }

        [Fact]
        public void SpritesBoxFitsItsRenderers()
        {
            var pivot = new GameObject("visuals").transform;
            // At 100 pixels per unit the 100-pixel sprite is one unit wide, centred on its pivot.
            var sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100);
            var left = new GameObject("left").AddComponent<SpriteRenderer>();
            left.sprite = sprite;
            left.transform.SetParent(pivot);
            left.transform.position = new Vector3(-2, 0, 0);
            var top = new GameObject("top").AddComponent<SpriteRenderer>();
            top.sprite = sprite;
            top.transform.SetParent(pivot);
            top.transform.position = new Vector3(1, 3, 0);
            var box = new GameObject("box").AddComponent<BoundingBoxSprites>();
            box.renderPivot = pivot;

            box.refresh();

            // Union of x -2.5..1.5 and y -0.5..3.5.
            Assert.Equal(new Vector3(-0.5f, 1.5f, 0), box.transform.position);
            Assert.Equal(new Vector2(4, 4), box.getBoxSize());
            // The test expects the highest-reaching renderer at index 0 and the leftmost one at
            // index 2.
            Assert.Same(top, box.elementsLimits[0]);
            Assert.Same(left, box.elementsLimits[2]);
            Assert.True(box.contains(new Vector2(1.4f, 3.4f)));
        }
    }
}
