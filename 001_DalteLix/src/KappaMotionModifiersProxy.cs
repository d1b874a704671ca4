/*
 * Holds two movement modifiers, inertia and an overclock factor, which setters reshape and clamp
 * and which a brain reset returns to 0 and 1.
 */
using UnityEngine;

public class KappaMotionModifiersProxy : KappaProxy
{
    private float inertia;
    private float motionOverclock = 1;

    public float Inertia
    {
        get => inertia;
        set
        {
            // Zero stays 0. Otherwise the input is clamped to 0..1 and interpolated on a log10
            // scale from 10 down to 0.5, so 1 gives 0.5, 0.5 gives about 2.24, and a tiny positive
            // value gives nearly 10.
            inertia = value == 0 ? value : Mathf.Pow(10, Mathf.Lerp(Mathf.Log10(10), Mathf.Log10(0.5f), Mathf.Clamp01(value)));
        }
    }

    public float MotionOverclock
    {
        get => motionOverclock;
        // Values below 1 are raised to 1, so the overclock never slows motion.
        set => motionOverclock = Mathf.Max(1, value);
    }

    public override void OnBrainResetState()
    {
        base.OnBrainResetState();
        Inertia = 0;
        MotionOverclock = 1;
    }
}
