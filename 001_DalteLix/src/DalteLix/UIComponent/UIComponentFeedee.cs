/*
 * A composite filled with cells at run time: Feed parents each cell under a container, initialises
 * it and adds it as a child. One Dispose form destroys the cells and the other hands them to a
 * recycler; both empty the list.
 */
using System;
using System.Collections.Generic;
using DalteLix.Factory;
using UnityEngine;

namespace DalteLix.UIComponent {
    public abstract class UIComponentFeedee : UIComponentComposite {
        /// <summary>
        /// Get the transform a cell should be parented under.
        /// </summary>
        protected abstract Transform GetChildrenContainer();

        /// <summary>
        /// Add new cells to the list.
        /// </summary>
        public virtual void Feed(IEnumerable<UIComponent> cells) {
            foreach(UIComponent cell in cells) {
                // Throws at the first null, and cells before it stay added.
                if(cell is null) {
                    throw new ArgumentNullException("cell");
                }
                // Passing false keeps the cell's local position and scale relative to its new
                // parent.
                cell.transform.SetParent(GetChildrenContainer(), false);
                cell.Init();
                AddChild(cell);
            }
        }

        /// <summary>
        /// Destroy all cells. Hard reset.
        /// </summary>
        public override void Dispose() {
            base.Dispose();
            foreach(UIComponent cell in Children) {
                UnityEngine.Object.Destroy(cell.gameObject);
            }
            Children.Clear();
        }

        public void Dispose(IRecycler<UIComponent> recycler) {
            base.Dispose();
            foreach(UIComponent cell in Children) {
                cell.transform.SetParent(null, false);
                recycler.Recycle(cell);
            }
            Children.Clear();
        }
    }
}
