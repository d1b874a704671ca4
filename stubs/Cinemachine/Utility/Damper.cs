// Stand-in for Cinemachine.Utility's Damper: exponential decay that leaves 1% of the input after dampTime.
using UnityEngine;

namespace Cinemachine.Utility
{
    public static class Damper
    {
        const float Epsilon = 0.0001f;
        const float kLogNegligibleResidual = -4.605170186f;

        public static float Damp(float initial, float dampTime, float deltaTime)
        {
            if (dampTime < Epsilon || Mathf.Abs(initial) < Epsilon)
            {
                return initial;
            }
            if (deltaTime < Epsilon)
            {
                return 0f;
            }
            return initial * (1f - Mathf.Exp(kLogNegligibleResidual / dampTime * deltaTime));
        }
    }
}
