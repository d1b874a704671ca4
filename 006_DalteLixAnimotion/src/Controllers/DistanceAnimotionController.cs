/*
 * Sets progress in play mode from closeness to target: 1 minus distance/maxDistance clamped to
 * 0..1, so maxDistance 10 and distance 4 give 0.6, and 10 or more gives 0.
 */
using UnityEngine;

namespace DalteLix.Animotion.Controllers
{
    public class DistanceAnimotionController : AnimotionController
    {
        [SerializeField] private Transform target;
        [SerializeField] private float maxDistance;

        private void Update()
        {
            if (Application.isPlaying == false)
                return;

            if (this.target == null)
                return;

            float distance = Vector3.Distance(this.transform.position, this.target.position);
            this.progress = 1 - Mathf.Clamp01(distance / this.maxDistance);
        }
    }
}
