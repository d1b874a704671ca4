using UnityEngine;

namespace fwp.halpers
{
    public static class HalperUi
    {
        /// <summary>
        /// Position on the canvas plane, in world space, of the screen point where the camera sees
        /// worldPos; an overlay canvas lays its world space in screen pixels.
        /// </summary>
        public static Vector3 WorldToUISpace(Canvas parentCanvas, Vector3 worldPos, Camera cam)
        {
            Vector3 screenPos = cam.WorldToScreenPoint(worldPos);
            Transform canvas = parentCanvas.transform;
            Vector2 local = canvas.InverseTransformPoint(screenPos);
            return canvas.TransformPoint(local);
        }
    }
}
