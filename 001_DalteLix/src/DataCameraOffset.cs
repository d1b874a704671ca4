/*
 * Camera offset tuning: an offset distance and the speed to apply it, both clamped to zero or more
 * in the inspector, plus a return speed.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Camera/new camera offset",order = 1)]
public class DataCameraOffset : ScriptableObject
{
    [Min(0)]
    public float offset = 8;

    [Min(0)]
    public float applyOffsetSpeed = 2;

    public float getBackToPositionSpeed = 1;
}
