/*
 * Moves a selection across a grid of fed cells laid out by a GridLayoutGroup with a fixed column
 * count, and scrolls a ScrollRect so the selected row stays visible. Feeding works out the grid's
 * shape at once, then waits for the viewport to get a height before finding how many rows fit and
 * how far to scroll per row. The Move methods turn the selected index into (column, row)
 * coordinates, wrap them and skip cells that are not interactable. UpdateSelection then shifts the
 * tracked visible row window and the scroll target, and Update eases the ScrollRect toward that
 * target each frame.
 */
using System.Linq;
using Cysharp.Threading.Tasks;
using DalteLix.Builder;
using DalteLix.Factory;
using UnityEngine;
using UnityEngine.UI;

namespace DalteLix.UIComponent
{
    public class UIComponentGrid : UIComponentFeedee
    {
        [Header("Components")]
        public GridLayoutGroup gridLayoutGroup;
        public ScrollRect scrollRect;

        [Header("Parameters")]
        [Min(0.01f)]
        public float scrollSpeed = 3f;

        /// <summary>
        /// Grid shape taken when the grid is fed; every Move method reads these, so Feed must run
        /// before any move.
        /// </summary>
        private int cellsCount;
        private int columns;
        private int rows;
        private int lastRowCellsCount;

        private int visibleRows;
        private float scrollStep;
        /// <summary>
        /// 1 is the top of the content on ScrollRect's normalized scale.
        /// </summary>
        private float targetVerticalNormalizedPosition = 1f;
        /// <summary>
        /// Inclusive first and last row indices treated as on screen; ScrollToSelectedChild slides
        /// this window by whole rows.
        /// </summary>
        private (int start, int end) visibleRange;

        public override void Feed(System.Collections.Generic.IEnumerable<UIComponent> cells)
        {
            base.Feed(cells);
            InitializeValues();
        }

        protected override Transform GetChildrenContainer()
        {
            return gridLayoutGroup.transform;
        }

        private void InitializeValues()
        {
            cellsCount = ChildCount();
            columns = ComputeColumnsCount();
            rows = ComputeRowsCount(cellsCount, columns);
            lastRowCellsCount = ComputeLastRowCellsCount(cellsCount, columns);

            WaitForRenderingAndContinueInitialization().Forget();
        }
        private async UniTaskVoid WaitForRenderingAndContinueInitialization()
        {
            // The viewport height stays zero until layout has run, so row fitting waits for a
            // non-zero height; destroying this object cancels the wait.
            await UniTask.WaitUntil(() => scrollRect == null || scrollRect.viewport.rect.height != 0f, cancellationToken: this.GetCancellationTokenOnDestroy());

            visibleRows = ComputeVisibleRowsCount(rows);
            // Normalized scroll per row: with 5 rows and 3 visible, each row moves the position by
            // 1/2.
            scrollStep = 1f / (rows - visibleRows);
            visibleRange.end = visibleRange.start + visibleRows - 1;
        }

        private int ComputeColumnsCount()
        {
            return gridLayoutGroup.constraintCount;
        }

        private int ComputeRowsCount(int cellsCount, int columns)
        {
            // Rounds up: 7 cells in 3 columns give 2 full rows plus 1 partial row, so 3 rows.
            return cellsCount / columns + Mathf.Min(cellsCount % columns, 1);
        }
        
        private int ComputeLastRowCellsCount(int cellsCount, int columns)
        {
            int remains = cellsCount % columns;
            // A full last row counts as a whole row of cells: 6 cells in 3 columns give 3, and 7
            // cells give 1.
            return remains == 0 ? columns : remains;
        }

        private int ComputeVisibleRowsCount(int rows)
        {
            if (scrollRect == null)
                return int.MaxValue;

            // Row pitch is the cell height plus spacing, with spacing/rows added; cell 100,
            // spacing 10 and 5 rows give 112, so a 400-high viewport fits 3 rows.
            float cellHeight = gridLayoutGroup.cellSize.y + gridLayoutGroup.spacing.y + gridLayoutGroup.spacing.y / rows;
            return Mathf.Min(Mathf.FloorToInt(scrollRect.viewport.rect.height / cellHeight), rows);
        }

        public override void Select()
        {
            // Only a fresh selection jumps back to the top; re-selecting keeps the current scroll.
            if (!Selected)
            {
                targetVerticalNormalizedPosition = 1f;
                visibleRange = (0, visibleRows - 1);
            }
            base.Select();
        }

        public UIComponent GetSelectedCell()
        {
            return Children[GetSelectedCellIndex()];
        }

        public int GetSelectedCellIndex()
        {
            return GetSelectedChildIndex();
        }

        public void MoveRight(int offset = 1)
        {
            if (Children.Count == 0)
                return;

            var (x, y) = GetSelectedCoords();
            // The last row may be short, so wrapping uses its own length there: with 2 cells on
            // it, moving right from x 1 wraps to 0.
            float rowCount = OnLastRow() ? lastRowCellsCount : columns;
            x = (int)Mathf.Repeat(x + offset, rowCount);
            // Once the offset reaches the row length, every cell in the row has been tried, so the
            // recursion stops.
            if (offset >= rowCount)
                return;

            // Non-interactable cells are skipped by retrying with a larger offset. If no other cell
            // in the row is interactable, the selection stays where it is.
            if (ChildIsInteractable(ConvertCoordsToIndex((x, y))))
                UpdateSelection((x, y));
            else
                MoveRight(offset += 1);
        }

        public void MoveLeft(int offset = 1)
        {
            if (Children.Count == 0)
                return;

            var (x, y) = GetSelectedCoords();
            float rowCount = OnLastRow() ? lastRowCellsCount : columns;
            x = (int)Mathf.Repeat(x - offset, rowCount);
            if (offset >= rowCount)
                return;

            if (ChildIsInteractable(ConvertCoordsToIndex((x, y))))
                UpdateSelection((x, y));
            else
                MoveLeft(offset += 1);
        }

        public void MoveUp(int offset = 1)
        {
            if (Children.Count == 0)
                return;

            var (x, y) = GetSelectedCoords();
            y = (int)Mathf.Repeat(y - offset, rows);
            if (offset >= rows)
                return;

            // When the target column lies past the end of a short last row, the move lands on that
            // row's last cell instead.
            if (ConvertCoordsToIndex((x, y)) > cellsCount - 1)
                x = lastRowCellsCount - 1;

            if (ChildIsInteractable(ConvertCoordsToIndex((x, y))))
                UpdateSelection((x, y));
            else
                MoveUp(offset += 1);
        }

        public void MoveDown(int offset = 1)
        {
            if (Children.Count == 0)
                return;

            var (x, y) = GetSelectedCoords();
            y = (int)Mathf.Repeat(y + offset, rows);
            if (offset >= rows)
                return;

            // With 7 cells in 3 columns, MoveDown from index 5 reaches row 2 at index 8, which is
            // past the end, so it lands on column 0, index 6.
            if (ConvertCoordsToIndex((x, y)) > cellsCount - 1)
                x = lastRowCellsCount - 1;

            // Skips non-interactable cells downward; the selection stays where it is when none is
            // reachable.
            if (ChildIsInteractable(ConvertCoordsToIndex((x, y))))
                UpdateSelection((x, y));
            else
                MoveDown(offset += 1);
        }

        private bool OnLastRow()
        {
            return GetSelectedCoords().y == rows - 1;
        }

        private void UpdateSelection((int x, int y) coords)
        {
            SelectChild(ConvertCoordsToIndex(coords));

            if (SelectedChildIsOutsideViewport())
                ScrollToSelectedChild();
        }

        private bool SelectedChildIsOutsideViewport()
        {
            var (x, y) = GetSelectedCoords();
            return y < visibleRange.start || y > visibleRange.end;
        }

        private void ScrollToSelectedChild()
        {
            var (x, y) = GetSelectedCoords();
            // Rows above the window give sign 1 (scroll up) and rows below give -1; distance is to
            // the nearer edge. With window 0..2 and scrollStep 0.5, selecting row 3 shifts the
            // window to 1..3 and lowers the target by 0.5; wrapping from row 0 to row 4 shifts it
            // by 2 rows to 2..4 and takes the target from 1 to 0.
            int sign = (int)Mathf.Sign(visibleRange.start - y);
            int distance = Mathf.Min(Mathf.Abs(visibleRange.end - y), Mathf.Abs(visibleRange.start - y));
            targetVerticalNormalizedPosition += sign * distance * scrollStep;
            targetVerticalNormalizedPosition = Mathf.Clamp01(targetVerticalNormalizedPosition);
            visibleRange.start -= sign * distance;
            visibleRange.end -= sign * distance;
        }

        private (int x, int y) GetSelectedCoords()
        {
            return ConvertIndexToCoords(GetSelectedChildIndex());
        }

        private (int x, int y) ConvertIndexToCoords(int index)
        {
            return (index % columns, index / columns);
        }

        private int ConvertCoordsToIndex((int x, int y) coords)
        {
            return coords.y * columns + coords.x % columns;
        }

        void Update()
        {
            if (scrollRect == null)
                return;

            // Eases toward the target at scrollSpeed normalized units per second, so the default
            // of 3 crosses the whole range in a third of a second.
            scrollRect.verticalNormalizedPosition = Mathf.MoveTowards(scrollRect.verticalNormalizedPosition, targetVerticalNormalizedPosition, scrollSpeed * Time.deltaTime);
        }

        public override string stringify()
        {
            var s = base.stringify();

            UIComponent cell = GetSelectedCell();
            if (cell != null)
                s += "\ncell:" + cell.name;
            else
                s += "cell:-none-";

            return s;
        }
    }
}
