/*
 * Keeps one time scale, clamped between 0.0001 and 1, and pushes each change to every subscribed
 * IChronide with its ratio to the previous scale. Subscribing applies the current scale (ratio
 * from 1), and unsubscribing restores 1 with the inverse ratio. The list exists only after Awake.
 */
using System.Collections.Generic;
using DalteLix.Singleton;
using UnityEngine;

namespace DalteLix.Chronos
{
    public class Chronos : SingletonMono<Chronos>
    {
        private float timeScale = 1;
        
        private List<IChronide> chronides;

        private const float MIN_TIMESCALE_VALUE = 0.0001f;

        protected override void Awake()
        {
            base.Awake();

            chronides = new List<IChronide>();
        }

        public void Subscribe(IChronide chronide)
        {
            if (chronide == null) return;

            if (!chronides.Contains(chronide))
            {
                chronides.Add(chronide);
                chronide.SetTimeScale(timeScale, timeScale);
            }
        }

        public void Unsubscribe(IChronide chronide)
        {
            if (chronide == null) return;

            if (chronides.Contains(chronide))
            {
                chronides.Remove(chronide);
                // At scale 0.25 the rate is 4, which undoes the slowdown.
                chronide.SetTimeScale(1, 1 / timeScale);
            }
        }

        public float GetTimeScale()
        {
            return timeScale;
        }

        public void SetTimeScale(float value)
        {
            // The nonzero minimum keeps the divisions here and in Unsubscribe finite.
            value = Mathf.Clamp(value, MIN_TIMESCALE_VALUE, 1);
            if (timeScale == value) return;

            // Going from 0.5 to 0.25 gives a variationRate of 0.5.
            float variationRate = value / timeScale;
            timeScale = value;

            foreach (var chronide in chronides)
                chronide.SetTimeScale(timeScale, variationRate);
        }
    }
}
