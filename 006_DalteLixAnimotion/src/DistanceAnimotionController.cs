/*
 * Sets progress from the XY-plane distance between two transforms: 0 at farDistance or beyond, 1
 * at nearDistance or closer.
 */
using UnityEngine;

namespace DalteLix.Animotion {
  [ExecuteInEditMode]
  public class DistanceAnimotionController : AnimotionController {
    public Transform pointA;
    public Transform pointB;
    
    [MinAttribute(0f)] public float nearDistance = 1f;
    [MinAttribute(0f)] public float farDistance = 1f;
    
    private void Update() {
      if (pointA == null || pointB == null) return;
      var dist = Vector2.Distance(pointA.position, pointB.position);
      // Example: far 10, near 2, distance 6 gives 0.5. Equal distances, as in the defaults, always
      // give 0.
      progress = Mathf.InverseLerp(farDistance, nearDistance, dist);
    }
  }
}
