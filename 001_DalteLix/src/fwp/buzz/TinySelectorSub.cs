/*
 * Keeps an ordered list of selected targets, calls onSelected and onUnselected as targets enter
 * and leave, and passes joystick, trigger, button and d-pad input through them from newest to
 * oldest. Joystick and trigger values reach every target of the matching interface until an
 * absorbing one stops the walk. A button or d-pad press also stops at the first target that
 * reports handling it. Each input method returns true when a target handled or absorbed the input,
 * so the caller can tell whether it was consumed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace fwp.buzz
{
    /// <summary>
    /// Selection queue of one kind. Input goes from the last queued to the first, and stops at the
    /// first target that consumes it or absorbs.
    /// </summary>
    public class TinySelectorSub<T> where T : class, ISelectable
    {
        public List<T> queue = new List<T>();

        public bool HasSomething => queue.Count > 0;

        /// <summary>
        /// A target already queued moves to the end, so it becomes the last one.
        /// </summary>
        public void queueSelection(T target)
        {
            if (target == null) return;
            // A requeued target is not notified again: with queue [A, B], queueSelection(A) leaves
            // [B, A] and calls no onSelected.
            if (queue.Remove(target))
            {
                queue.Add(target);
                return;
            }
            queue.Add(target);
            target.onSelected();
        }

        public void unqueueSelection(T target)
        {
            // Only a target that was really in the queue gets onUnselected, so unqueuing an absent
            // target does nothing.
            if (queue.Remove(target))
                target.onUnselected();
        }

        public void deselectAll()
        {
            // The queue is emptied before the handlers run, so a handler that queues or unqueues
            // works on the live list and not on the copy being walked; targets are told newest
            // first.
            List<T> copy = new List<T>(queue);
            queue.Clear();
            for (int i = copy.Count - 1; i >= 0; i--)
                copy[i].onUnselected();
        }

        public bool Has(T target)
        {
            return target != null && queue.Contains(target);
        }

        /// <summary>
        /// Unlike Has, this matches by type: true as soon as any queued target is a U.
        /// </summary>
        public bool has<U>() where U : ISelectable
        {
            foreach (T item in queue)
            {
                if (item is U) return true;
            }
            return false;
        }

        public T getLast()
        {
            if (queue.Count == 0) return null;
            return queue[queue.Count - 1];
        }

        /// <summary>
        /// The last queued target of type U, or null.
        /// </summary>
        public U extractFromQueue<U>() where U : class, ISelectable
        {
            for (int i = queue.Count - 1; i >= 0; i--)
            {
                if (queue[i] is U found) return found;
            }
            return null;
        }

        /// <summary>
        /// Absorbing means implementing ISelectableAbsorb and returning true from isAbsorb at the
        /// time of the check.
        /// </summary>
        static bool isAbsorbing(T item)
        {
            return item is ISelectableAbsorb absorb && absorb.isAbsorb();
        }

        /// <summary>
        /// An absorbing target still gets the value before it stops the walk. With queue [A joy, B
        /// absorbing, C joy], C then B are reached, A is not, and the result is true. A side other
        /// than LEFT or RIGHT reaches no handler but can still be absorbed.
        /// </summary>
        public bool onJoystick(InputJoystickSide side, Vector2 value)
        {
            for (int i = queue.Count - 1; i >= 0; i--)
            {
                T item = queue[i];
                if (item is ISelectableJoy joy)
                {
                    if (side == InputJoystickSide.LEFT) joy.onJoyLeft(value);
                    else if (side == InputJoystickSide.RIGHT) joy.onJoyRight(value);
                }
                if (isAbsorbing(item)) return true;
            }
            return false;
        }

        /// <summary>
        /// Works like onJoystick: every trigger target gets the value until an absorbing target
        /// ends the walk.
        /// </summary>
        public bool onTrigger(InputTriggers side, float value)
        {
            for (int i = queue.Count - 1; i >= 0; i--)
            {
                T item = queue[i];
                if (item is ISelectableTrigger trig)
                {
                    if (side == InputTriggers.LT) trig.onTrigLeft(value);
                    else if (side == InputTriggers.RT) trig.onTrigRight(value);
                }
                if (isAbsorbing(item)) return true;
            }
            return false;
        }

        public bool onButton(InputButtons type, bool status)
        {
            for (int i = queue.Count - 1; i >= 0; i--)
            {
                T item = queue[i];
                // A handler that returns true ends the walk. Otherwise an absorbing target ends
                // it, so older targets never see the press.
                if (item is ISelectableButton button && button.onButton(type, status)) return true;
                if (isAbsorbing(item)) return true;
            }
            return false;
        }

        public bool onDPad(InputDPad type, bool status)
        {
            for (int i = queue.Count - 1; i >= 0; i--)
            {
                T item = queue[i];
                if (item is ISelectableDpad dpad && dpad.onDPad(type, status)) return true;
                if (isAbsorbing(item)) return true;
            }
            return false;
        }

        public string stringify()
        {
            // The type name and count come first, then one indented line per target using its
            // ToString, oldest first.
            string str = typeof(T).Name + " x" + queue.Count;
            foreach (T item in queue)
                str += "\n  " + item;
            return str;
        }
    }
}
