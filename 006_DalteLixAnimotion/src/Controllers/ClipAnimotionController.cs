/*
 * Maps the localTimeScale of the Chronos current time track to progress while playing, and uses
 * the inspector percent otherwise.
 */
using System;
using DalteLix.Chronos;
using UnityEngine;

namespace DalteLix.Animotion.Controllers
{
    public class ClipAnimotionController : AnimotionController
    {
        [SerializeField, Range(0, 1)] private float percent;

        protected override void Awake()
        {
            this.curve = AnimationCurve.Linear(0, 0, 1, 1);
            // Forces a linear curve and a disabled start, so in play mode Update runs only after
            // Enable(true).
            this.startEnabled = false;
            base.Awake();
        }

        private void Update()
        {
            if (Application.isPlaying == false)
                this.progress = this.percent;

            if (Chronos.Chronos.currentTimeTrack != null && Application.isPlaying)
                this.progress = Chronos.Chronos.currentTimeTrack.localTimeScale;
        }
    }
}
