/*
 * A pooled view that follows a target transform. DisplayAsyncAt stores the target, moves the view
 * there and activates it. LateUpdate then moves it towards GetDisplayPosition each frame.
 * HideAsync and Recycle clear the target and deactivate the view, which stops the following.
 * Subclasses change where it sits, how showing and hiding run, and what happens after each move.
 */
using Cysharp.Threading.Tasks;
using DalteLix.Factory;
using UnityEngine;

namespace DalteLix.Displayable
{
    /// <summary>
    /// A pooled visual that follows a target once displayed; a lerp speed of 0 sticks to it.
    /// </summary>
    public class Displayable : MonoBehaviour, IProduct
    {
        public float lerpSpeed;

        protected Transform target;

        public void DisplayAt(Transform target)
        {
            DisplayAsyncAt(target).Forget();
        }

        public virtual UniTask DisplayAsyncAt(Transform target)
        {
            this.target = target;
            // Placed before activation, so the view first appears at the target rather than
            // sliding in from where it was; target must not be null here.
            transform.position = GetDisplayPosition();
            gameObject.SetActive(true);
            return UniTask.CompletedTask;
        }

        public void Hide()
        {
            HideAsync().Forget();
        }

        public virtual UniTask HideAsync()
        {
            target = null;
            gameObject.SetActive(false);
            return UniTask.CompletedTask;
        }

        protected virtual Vector3 GetDisplayPosition()
        {
            return target.position;
        }

        private void LateUpdate()
        {
            if (target == null)
                return;

            Vector3 goal = GetDisplayPosition();
            // Lerp factor is lerpSpeed times deltaTime: at speed 10 and 0.016 s it covers 16% of
            // the gap each frame, and Vector3.Lerp clamps the factor to 1, so a high speed at a
            // low frame rate snaps.
            transform.position = lerpSpeed > 0 ? Vector3.Lerp(transform.position, goal, lerpSpeed * Time.deltaTime) : goal;
            LastPostLateUpdate();
        }

        protected virtual void LastPostLateUpdate()
        {
        }

        public virtual void Initialize()
        {
        }

        public virtual void Recycle()
        {
            // Clearing the target makes LateUpdate return early.
            target = null;
            gameObject.SetActive(false);
        }
    }
}
