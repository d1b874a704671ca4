/*
 * Arranges the layout's child rects evenly on a circle around a point set by the group's child
 * alignment, each cell sized to cellSize. Unity's layout pass calls SetLayoutHorizontal before
 * SetLayoutVertical, so positions computed in the horizontal pass are reused in the vertical pass.
 * The vertical pass then turns each child's background transform to follow its place on the wheel.
 */
namespace DalteLix.UI
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    [ExecuteAlways]
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public class WheelLayoutGroup : LayoutGroup
    {
        #region Inspector Fields

        [SerializeField]
        private float cellDistanceFromCenter;

        [SerializeField]
        private Vector2 cellSize = new Vector2(100f, 100f);

        [SerializeField]
        private string backgroundPath;

        [SerializeField]
        private bool affectBackgroundRotation = true;

        #endregion Inspector Fields

        #region Not Serialized Fields

        [System.NonSerialized] private List<Vector2> positions = new List<Vector2>();

        private List<RectTransform> children => rectChildren;

        #endregion Not Serialized Fields

        #region Protected Methods

        protected WheelLayoutGroup()
        {
        }

        public override void SetLayoutHorizontal()
        {
            ComputePositions();

            for (int i = 0; i < children.Count; i++)
            {
                SetChildAlongAxis(children[i], axis: 0, pos: positions[i].x, size: cellSize[0]);
            }
        }

        /// <summary>
        /// Reads the positions filled by SetLayoutHorizontal in the same pass. Along axis 1 the
        /// inset is measured from the top edge, so a negative y puts the cell above the aligned
        /// point.
        /// </summary>
        public override void SetLayoutVertical()
        {
            for (int i = 0; i < children.Count; i++)
            {
                SetChildAlongAxis(children[i], axis: 1, pos: positions[i].y, size: cellSize[1]);
            }

            RotateChildrenBackground();
        }

        #endregion Protected Methods

        #region Private Methods

        private void ComputePositions()
        {
            positions.Clear();

            var step = 360f / children.Count;
            // This is the cell corner that puts the cell centre on the aligned point; e.g. width
            // 400, centre alignment 0.5 and cell width 100 give 400*0.5-50 = 150.
            var alignmentOffset = new Vector2
            (
                x: (rectTransform.rect.size[0] * GetAlignmentOnAxis(0)) - (cellSize[0] * 0.5f),
                y: (rectTransform.rect.size[1] * GetAlignmentOnAxis(1)) - (cellSize[1] * 0.5f)
            );

            for (int i = 0; i < children.Count; i++)
            {
                // Child i is turned i*step degrees from (0,-1); with four children step is 90, so
                // child 1 gets (1,0).
                var direction = (Vector2)(Quaternion.AngleAxis(i * step, Vector3.forward) * Vector3.down);
                positions.Add(alignmentOffset + (direction * cellDistanceFromCenter));
            }
        }

        private void RotateChildrenBackground()
        {
            var step = 360f / children.Count;
            for (int i = 0; i < children.Count; i++)
            {
                var path = string.IsNullOrWhiteSpace(backgroundPath) ? "background" : backgroundPath;
                var background = children[i].Find(path);
                if (background == null) continue;

                var angle = background.eulerAngles;
                // Sets the world z rotation to minus the child's wheel angle, e.g. -90 for the
                // second of four children. Children with no transform at the path are skipped
                // above.
                angle.z = affectBackgroundRotation ? -step * i : 0f;

                background.eulerAngles = angle;
            }
        }

        #endregion Private Methods
    }
}
