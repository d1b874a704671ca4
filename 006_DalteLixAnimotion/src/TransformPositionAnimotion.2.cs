/*
 * Moves a Transform between two fixed Vector3 points by progress, in local space unless local is
 * false. Only target must be assigned.
 */
using System;
using UnityEngine;

namespace DalteLix.Animotion {
  [Serializable]
  public class TransformPositionAnimotion : Animotion {
    public bool local = true;    
    public Transform target;
    public Vector3 start, end;
    
    protected override bool IsProperlyConfigured() => target != null;
    protected override void DoAnimation(float progress) {
      if (local) target.localPosition = Vector3.Lerp(start, end, progress);
      else target.position = Vector3.Lerp(start, end, progress);
    }
  }
}
