using UnityEngine;

namespace DalteLix.Newton {
    /// <summary>
    /// Collection of useful physics formulas inspired for the book : The Physics notebook
    /// </summary>
    public static class Newton {

        /// <summary>
        /// The formula to find maximum height of an object when thrown straight upwards
        /// </summary>
        /// <returns>The maximum height.</returns>
        /// <param name="initialVerticalSpeed">Initial vertical speed.</param>
        public static float MotionMaxHeight(float gravity, float initialVerticalSpeed) {
            return MotionMaxHeight(gravity, initialVerticalSpeed, 0.0f);
        }

        public static float MotionMaxHeight(float gravity, float initialVerticalSpeed, float drag) {
            float v = Mathf.Pow(initialVerticalSpeed, 2.0f);
            // Gravity is expected negative, as in Rope, so h comes out positive: speed 10 with
            // gravity -9.81 gives 100 / 19.62, about 5.1.
            float h = -v / (2.0f * gravity);

            if (drag != 0.0f) {
                // Drag correction scales with speed cubed over gravity squared; with speed 10,
                // gravity -9.81 and drag 0.1 it subtracts about 0.35.
                h -= (drag * v * initialVerticalSpeed) / (3.0f * Mathf.Pow(gravity, 2.0f));
            }
            return h;
        }
    }
}
