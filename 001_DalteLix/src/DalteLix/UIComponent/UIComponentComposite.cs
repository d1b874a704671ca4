/*
 * Turns a UI component into a container that passes lifecycle calls on to its children and keeps
 * at most one child selected. SetMediator, Init, Enable, Disable and the instant appear and
 * disappear calls apply to the container first, then to each child; Dispose reaches the children
 * first. Animated appearance starts the children with an optional stagger and waits for all of
 * them. The disappearance order depends on whether the container has its own appearance animation.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using static DalteLix.UIComponent.UIComponentEvents;

namespace DalteLix.UIComponent {
    public abstract class UIComponentComposite : UIComponent, IEnumerable<UIComponent> {
        /// <summary>
        /// A delay is inserted after starting each child. With 3 children and a value of 100, the
        /// children start at 0, 100 and 200 ms, and the wait for all of them begins at about 300
        /// ms.
        /// </summary>
        [Tooltip("(milliseconds)")]
        [Min(0)]
        public int cumulativeChildrenAppearanceDelay;


        /// <summary>
        /// Index of the selected child in Children, or -1 for none; it only has meaning while this
        /// composite is Selected.
        /// </summary>
        protected int selectedIdx { get; private set; }
        protected List<UIComponent> Children => _uiChildrens;

        private List<UIComponent> _uiChildrens = new List<UIComponent>();

        #region IEnumerable

        IEnumerator IEnumerable.GetEnumerator() => (this as IEnumerable<UIComponent>).GetEnumerator();

        IEnumerator<UIComponent> IEnumerable<UIComponent>.GetEnumerator() => GetEnumerator();

        public List<UIComponent>.Enumerator GetEnumerator() => Children.GetEnumerator();

        #endregion

        public void AddChild(UIComponent child) {
            if(child == null || Children.Contains(child)) {
                return;
            }
            Children.Add(child);
        }

        public void RemoveChild(UIComponent child) {
            if(child == null || !Children.Contains(child)) {
                return;
            }
            int removedIdx = Children.IndexOf(child);
            Children.Remove(child);
            // Keeps selectedIdx on the same child: with the selected child at 2, removing index 0
            // moves it to 1. Removing the selected child itself leaves no child selected.
            if(removedIdx < selectedIdx) {
                selectedIdx--;
            } else if(removedIdx == selectedIdx) {
                selectedIdx = -1;
            }
        }

        public int ChildCount() => Children.Count;

        public int InteractableChildCount() {
            int count = 0;
            foreach(var c in Children) {
                if(c.Interactable) {
                    count++;
                }
            }
            return count;
        }

        public UIComponent GetSelectedChild() => GetChildAt(GetSelectedChildIndex());

        public int GetSelectedChildIndex() => Selected ? selectedIdx : throw new InvalidOperationException("Can't ask for selected index if selector is not itself selected");

        /// <summary>
        /// A selection index of -1 lands here and throws, so GetSelectedChild throws when no child
        /// is selected.
        /// </summary>
        public UIComponent GetChildAt(int index) => index < 0 || index >= Children.Count ? throw new ArgumentOutOfRangeException($"{index}/{Children.Count}") : Children[index];

        public int FindIndex(Predicate<UIComponent> predicate) => Children.FindIndex(predicate);

        public override void SetMediator(IUIComponentMediator mediator) {
            base.SetMediator(mediator);
            foreach(var child in Children) {
                child.SetMediator(mediator);
            }
        }

        public override void Init() {
            base.Init();

            foreach(var child in Children) {
                child.Init();
            }
        }

        public override void Dispose() {
            foreach(var child in Children) {
                child.Dispose();
            }
            base.Dispose();
        }

        public override void AppearInstantly() {
            base.AppearInstantly();

            foreach(var child in Children) {
                child.AppearInstantly();
            }
        }

        public override async UniTask Appear(CancellationToken token) {
            List<UniTask> tasks = new List<UniTask>(Children.Count + 1);

            tasks.Add(base.Appear(token));

            foreach(var child in Children) {
                // Children share the caller's token rather than making their own, so one
                // cancellation stops the whole tree and children don't cancel each other.
                tasks.Add(child.Appear(token));

                if(cumulativeChildrenAppearanceDelay > 0)
                    await UniTask.Delay(cumulativeChildrenAppearanceDelay, false, PlayerLoopTiming.Update, token);
            }

            await UniTask.WhenAll(tasks);
        }



        public override void DisappearInstantly() {
            base.DisappearInstantly();
            foreach(var child in Children) {
                child.DisappearInstantly();
            }
        }

        public override UniTask Disappear(CancellationToken token) {
            // Without its own working animation, the children disappear first and the composite
            // last. With one, the composite rewinds first and the children are hidden instantly.
            if(!HasAppearanceAnimation()) {
                return DisappearLast(token);
            } else {
                return DisappearFirst(token);
            }
        }

        private async UniTask DisappearFirst(CancellationToken token) {
            // In the case that the composite has an animation, it needs to run in order to be able to play it in reverse.
            // If a child has an animation as well, it'll never have a chance to disappear.
            await base.Disappear(token);

            // It should be fine to instant-disappear children on the same frame, since the animation
            // will run/play for at least on frame regardless.
            foreach(var child in Children) {
                child.DisappearInstantly();
            }
        }

        private async UniTask DisappearLast(CancellationToken token) {
            List<UniTask> tasks = new List<UniTask>(Children.Count + 1);
            // Starts the children with the same stagger as Appear, and waits for all of them
            // before the composite's own disappearance.
            foreach(var child in Children) {
                tasks.Add(child.Disappear(token));

                if(cumulativeChildrenAppearanceDelay > 0)
                    await UniTask.Delay(cumulativeChildrenAppearanceDelay, false, PlayerLoopTiming.Update, token);
            }

            await UniTask.WhenAll(tasks);
            await base.Disappear(token);
        }

        public override void Enable() {
            base.Enable();
            foreach(var child in Children) {
                child.Enable();
            }
        }

        public override void Disable() {
            base.Disable();
            foreach(var child in Children) {
                child.Disable();
            }
        }

        public override void Select() {
            // main selection is done the same as for the base class
            bool childrenTraversal = Selected;
            base.Select();

            // only traverse children if the parent was not already selected
            if(!childrenTraversal) {
                selectedIdx = -1;
                if(Children.Count > 0) {
                    // Starting from -1, an offset of 1 lands on index 0, so the first interactable
                    // child is selected. If base.Select refused because this composite isn't
                    // interactable, Selected stays false and MoveNext does nothing.
                    MoveNext(1);
                }
            }
        }

        /// <param name="childIndex">selection index of the child</param>
        public void Select(int childIndex) {
            if(!Selected) {
                selectedIdx = -1;
            }
            base.Select();

            SelectChild(childIndex);
        }

        public override void Deselect() {
            base.Deselect();

            if(Children.Count > 0 && selectedIdx != -1) {
                Children[selectedIdx].Deselect();
            }
        }

        public virtual void MoveNext(int offset = 1) {
            // The offset counts how far to look; once it passes the child count, every child has
            // been tried and nothing changes.
            if(!Selected || offset > Children.Count) {
                return;
            }
            // Mathf.Repeat wraps the index: with 4 children, index 3 plus 1 gives 0. Each
            // non-interactable child found raises the offset by one and retries from the same
            // start.
            int newIdx = (int)Mathf.Repeat(selectedIdx + offset, Children.Count);
            if(!ChildIsInteractable(newIdx)) {
                MoveNext(++offset);
                return;
            }
            SelectChild(newIdx);
        }

        public virtual void MovePrev(int offset = 1) {
            if(!Selected || offset > Children.Count) {
                return;
            }
            int newIdx = (int)Mathf.Repeat(selectedIdx - offset, Children.Count);
            if(!ChildIsInteractable(newIdx)) {
                MovePrev(++offset);
                return;
            }
            SelectChild(newIdx);
        }

        protected void SelectChild(int childIndex) {
            // Reselecting the current child does nothing; this also ends a full wrap that comes
            // back to the starting index.
            if(childIndex == selectedIdx) {
                return;
            }

            if(!ChildIsInteractable(childIndex)) {
                return;
            }

            if(selectedIdx != -1) {
                Children[selectedIdx].Deselect();
            }
            selectedIdx = childIndex;
            Children[selectedIdx].Select();
            SendNotification(CHILD_SELECTION);
        }

        protected bool ChildIsInteractable(int childIndex) {
            // An empty list or a negative index counts as not interactable, so -1 is never
            // selected.
            return Children.Count > 0 && childIndex >= 0 && Children[childIndex].Interactable;
        }
    }
}
