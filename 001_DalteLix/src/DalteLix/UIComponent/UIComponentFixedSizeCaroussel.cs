/*
 * Shows a ring of items, visibleSlots of them in view, with one current item at the centre. Feed
 * fills the ring, cloning cells until it holds at least visibleSlots + 3 items. Moves are queued,
 * and Update runs one per frame only once the current item reports InPlace, so repeated moves play
 * one step at a time. Each move changes currentIdx, passes selection to the new current item while
 * the carousel is selected, and gives every item a new target angle through UpdatePositions.
 */
namespace DalteLix.UIComponent
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Cysharp.Threading.Tasks;
    using UnityEngine;

    public class UIComponentFixedSizeCaroussel : UIComponent, IEnumerable<UIComponentFixedSizeCarousselItem>
    {
        #region Inspector Fields

        [Header("Components")]
        public Transform container;

        [Header("Parameters")]
        public int visibleSlots = 3;

        #endregion Inspector Fields

        #region Private Fields

        private List<UIComponentFixedSizeCarousselItem> items = new List<UIComponentFixedSizeCarousselItem>();
        private Queue<Action> moveQueue = new Queue<Action>();
        private int currentIdx = 0;

        #endregion Private Fields

        #region IEnumerable Methods

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<UIComponentFixedSizeCarousselItem>)this).GetEnumerator();
        }

        #endregion IEnumerable Methods

        #region IEnumerable<> Methods

        IEnumerator<UIComponentFixedSizeCarousselItem> IEnumerable<UIComponentFixedSizeCarousselItem>.GetEnumerator()
        {
            return (IEnumerator<UIComponentFixedSizeCarousselItem>)GetEnumerator();
        }

        #endregion IEnumerable<> Methods

        #region Public Methods

        /// <summary>
        /// This public struct enumerator lets foreach over the carousel use the list's enumerator
        /// directly; the interface versions are reached only through an interface cast.
        /// </summary>
        public List<UIComponentFixedSizeCarousselItem>.Enumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        /// <summary>
        /// Items are disposed before the base and their game objects destroyed after it. The item
        /// list and move queue are then emptied.
        /// </summary>
        public override void Dispose()
        {
            foreach (var item in items)
            {
                item.Dispose();
            }

            base.Dispose();

            foreach (var item in items)
            {
                GameObject.Destroy(item.gameObject);
            }

            items.Clear();
            moveQueue.Clear();
        }

        public void Feed(IEnumerable<UIComponentFixedSizeCarousselItem> cells, Func<UIComponentFixedSizeCarousselItem, UIComponentFixedSizeCarousselItem> clone)
        {
            items.AddRange(cells);
            // Each round appends a clone of every original cell; e.g. 2 cells with visibleSlots 3
            // need 6 items, so the list grows 2, 4, 6.
            while (items.Count < visibleSlots + 3)
            {
                items.AddRange(cells.Select(cell => clone(cell)));
            }


            foreach (var item in items)
            {
                item.transform.SetParent(container, false);
                item.Init();
            }

            currentIdx = 0;
        }

        public UIComponentFixedSizeCarousselItem GetCurrentItem()
        {
            return items[currentIdx];
        }

        public override void SetMediator(IUIComponentMediator mediator)
        {
            base.SetMediator(mediator);
            foreach (var item in items)
            {
                item.SetMediator(mediator);
            }
        }

        public override async UniTask Appear(CancellationToken token)
        {
            // Target angles are assigned before the items appear, so each item has its ring place
            // before it is shown.
            UpdatePositions(currentIdx);

            await base.Appear(token);
            await UniTask.WhenAll(items.Select(item => item.Appear(token)));
        }

        public override async UniTask Disappear(CancellationToken token)
        {
            await UniTask.WhenAll(items.Select(item => item.Disappear(token)));
            await base.Disappear(token);
        }

        public override void Select()
        {
            base.Select();
            items[currentIdx].Select();
        }

        public override void Deselect()
        {
            if (Selected)
            {
                items[currentIdx].Deselect();
            }

            base.Deselect();
        }

        public void Move(int count)
        {
            // A count of zero falls to MovePrevious(0), which queues nothing.
            if (count > 0) MoveNext(count); else MovePrevious(Mathf.Abs(count));
        }

        public void MoveNext(int repeat)
        {
            for (int i = 0; i < repeat; i++)
            {
                MoveNext();
            }
        }

        public void MoveNext()
        {
            moveQueue.Enqueue(MoveNextAction);
        }

        private void MoveNextAction()
        {
            // Mathf.Repeat wraps the index, so from the last item the next is item 0;
            // MovePreviousAction wraps 0 back to Count - 1.
            var newIdx = (int)Mathf.Repeat(currentIdx + 1, items.Count);
            OnMove(newIdx);
        }

        public void MovePrevious(int repeat)
        {
            for (int i = 0; i < repeat; i++)
            {
                MovePrevious();
            }
        }

        public void MovePrevious()
        {
            moveQueue.Enqueue(MovePreviousAction);
        }

        private void MovePreviousAction()
        {
            var newIdx = (int)Mathf.Repeat(currentIdx - 1, items.Count);
            OnMove(newIdx);
        }

        private void OnMove(int newIdx)
        {
            var previousIdx = currentIdx;
            currentIdx = newIdx;
            if (Selected)
            {
                items[previousIdx].Deselect();
                items[currentIdx].Select();

                SendNotification("CHILD_SELECTION");
            }

            UpdatePositions(currentIdx);
        }

        /// <summary>
        /// Searches outward from the current item, checking offset i forward before backward, and
        /// returns a signed offset that can be passed to Move. A result of 0 means the current item
        /// matches or nothing does.
        /// </summary>
        public int FindOffsetFromSelected(Predicate<UIComponentFixedSizeCarousselItem> predicate)
        {
            for (int i = 0; i < (items.Count / 2) + 1; i++)
            {
                if (predicate(GetNext(currentIdx, i))) return i;
                if (predicate(GetPrevious(currentIdx, i))) return -i;
            }

            return 0;
        }

        private void UpdatePositions(int centered)
        {
            // Only half the ring plus one is walked, because each offset sets one item forward and
            // one backward. Offsets up to visibleSlots / 2 spread over 0 to π/2, and farther ones
            // spread beyond π/2 toward π; with visibleSlots 3 and 6 items this gives 0, π/2, about
            // 2.10 and about 2.62. With an even count the last offset reaches the same item both
            // ways, so the negative value, written second, stays.
            for (int i = 0; i < (items.Count / 2) + 1; i++)
            {
                var position = i <= visibleSlots / 2 ?
                    Mathf.Lerp(0f, Mathf.PI / 2f, (float)i / (float)Mathf.Max(1, visibleSlots / 2)) :
                    Mathf.Lerp(Mathf.PI / 2f + 0.01f, Mathf.PI, (float)(i - visibleSlots / 2) / (float)(items.Count / 2));

                GetNext(centered, i).SetRelativePosition(position);
                GetPrevious(centered, i).SetRelativePosition(-position);
            }
        }

        private UIComponentFixedSizeCarousselItem GetNext(int start, int offset)
        {
            return items[(int)Mathf.Repeat(start + offset, items.Count)];
        }

        private UIComponentFixedSizeCarousselItem GetPrevious(int start, int offset)
        {
            return items[(int)Mathf.Repeat(start - offset, items.Count)];
        }

        private void Update()
        {
            // Waits until the current item reaches its target before starting the next queued
            // move.
            if (moveQueue.Count > 0 && items[currentIdx].InPlace())
            {
                moveQueue.Dequeue()();
            }
        }

        #endregion Public Methods
    }
}
