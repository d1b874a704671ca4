/*
 * Blends a target Transform between two reference Transforms by progress. Position and rotation
 * use local or world space according to local, and scale is always local. IsProperlyConfigured
 * needs target, start and end all assigned.
 */
using System;
using UnityEngine;

namespace DalteLix.Animotion {
  [Serializable]
  public class TransformAnimotion : Animotion {
    public bool local = false;    
    public Transform target;
    public Transform start, end;
    
    protected override bool IsProperlyConfigured() => target != null && start != null && end != null;
    protected override void DoAnimation(float progress) {
      if (local) {
        target.localPosition = Vector3.Lerp(start.localPosition, end.localPosition, progress);
        // Quaternion.Lerp returns a normalized rotation, but its angular speed is not constant
        // across progress.
        target.localRotation = Quaternion.Lerp(start.localRotation, end.localRotation, progress);
      }
      else {
        target.position = Vector3.Lerp(start.position, end.position, progress);
        target.rotation = Quaternion.Lerp(start.rotation, end.rotation, progress);
      }
      
      target.localScale = Vector3.Lerp(start.localScale, end.localScale, progress);
    }
  }
}
