/*
 * Base MonoBehaviour that holds a serialized list of Animotion steps and pushes one shared
 * progress value, shaped by an AnimationCurve, to all of them; subclasses decide where that
 * progress comes from by setting the protected property.
 */
using MackySoft.SerializeReferenceExtensions;
using UnityEngine;

namespace DalteLix.Animotion
{
    public abstract class AnimotionController : MonoBehaviour
    {
        [SerializeField, SerializeReference, SubclassSelector] private Animotion[] _animotions;
        public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);
        public bool startEnabled;

        /// <summary>
        /// Starts at -1 so the 0 assigned in Reset differs from it and triggers an update.
        /// </summary>
        private float _progress = -1f;

        protected float progress
        {
            get => this._progress;
            set
            {
                if (this._animotions == null)
                    return;

                if (this._progress == value)
                    return;

                this._progress = Mathf.Clamp01(value);

                foreach (Animotion animation in this._animotions)
                    animation?.Animate(this.curve.Evaluate(this._progress));
            }
        }

        protected virtual void Awake()
        {
            this.Reset();

            if (Application.isPlaying)
                this.Enable(this.startEnabled);
        }

        public virtual void Reset()
        {
            if (Application.isPlaying)
                this.progress = 0f;
        }

        public void Enable(bool value) => this.enabled = value;
        public float GetProgress() => this.progress;

        protected virtual void OnDestroy()
        {
            foreach (Animotion animation in this._animotions)
                animation?.Dispose();
        }
    }
}
