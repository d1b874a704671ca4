/*
 * Selects one of the fed cells placed around a wheel from a direction vector, giving each cell an
 * equal angular sector.
 */
using System.Collections.Generic;
using DalteLix.UI;
using UnityEngine;

namespace DalteLix.UIComponent
{
    public class UIComponentWheel : UIComponentFeedee
    {
        [Header("Components")]
        public WheelLayoutGroup wheelLayoutGroup;

        private float cellAngle;

        public override void Feed(IEnumerable<UIComponent> cells)
        {
            base.Feed(cells);
            cellAngle = 360f / ChildCount();
        }

        protected override Transform GetChildrenContainer()
        {
            return wheelLayoutGroup.transform;
        }

        public void MoveIn(Vector2 direction)
        {
            SelectChild(ConvertDirectionToIndex(direction));
        }

        private int ConvertDirectionToIndex(Vector2 direction)
        {
            // SignedAngle(direction, up) measures clockwise from up: right gives 90, and left
            // gives -90, which becomes 270. The half-sector shift centers each sector on its cell,
            // so with 4 cells, right becomes 135 and selects index 1.
            float angle = Vector2.SignedAngle(direction, Vector2.up);
            if (angle < 0f)
                angle += 360f;
            angle = Mathf.Repeat(angle + 0.5f * cellAngle, 360f);
            return Mathf.FloorToInt(angle / cellAngle);
        }
    }
}
