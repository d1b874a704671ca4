/*
 * Lerps the time scale of the Chronos singleton between start and end, so with the defaults 1 and
 * 0.01, progress 0.5 gives 0.505.
 */
using System;
using DalteLix.Chronos;
using DalteLix.Singleton;
using UnityEngine;

namespace DalteLix.Animotion
{
    [Serializable]
    public class ChronosTimeScaleAnimotion : Animotion
    {
        /// <summary>
        /// The inspector range keeps both ends above zero.
        /// </summary>
        [Range(0.0001f, 1)] public float start = 1;
        [Range(0.0001f, 1)] public float end = 0.01f;

        protected override bool CanExecuteInEditMode() => false;
        protected override bool IsProperlyConfigured() => true;
        protected override void DoAnimation(float progress) => SingletonMono<Chronos.Chronos>.instance.SetTimeScale(Mathf.Lerp(this.start, this.end, progress));
    }
}
