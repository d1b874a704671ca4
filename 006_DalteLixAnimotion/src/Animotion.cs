using System;

namespace DalteLix.Animotion
{
    /// <summary>
    /// Base for one effect driven by a 0–1 progress; subclasses check their own setup and apply the
    /// value.
    /// </summary>
    [Serializable]
    public abstract class Animotion : IDisposable
    {
        protected abstract bool IsProperlyConfigured();
        protected abstract void DoAnimation(float progress);
        public void Animate(float progress)
        {
            // Misconfigured effects are skipped silently instead of throwing, so one empty slot
            // never stops the others.
            if (this.IsProperlyConfigured() == false)
                return;

            this.DoAnimation(UnityEngine.Mathf.Clamp01(progress));
        }

        protected virtual bool CanExecuteInEditMode() => true;
        public virtual void Dispose() { }
    }
}
