/*
 * Sets a Transform's Euler angles, local by default, by lerping two fixed vectors axis by axis, so
 * a sweep from 0 to 350 turns through 350 degrees without wrapping.
 */
using System;
using UnityEngine;

namespace DalteLix.Animotion {
  [Serializable]
  public class TransformEulerAnglesAnimotion : Animotion {
    public bool local = true;    
    public Transform target;
    public Vector3 start, end;
    
    protected override bool IsProperlyConfigured() => target != null;
    protected override void DoAnimation(float progress) {
      if (local) target.localEulerAngles = Vector3.Lerp(start, end, progress);
      else target.eulerAngles = Vector3.Lerp(start, end, progress);
    }
  }
}
