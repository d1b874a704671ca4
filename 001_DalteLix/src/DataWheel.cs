/*
 * Holds the wheel's roll tuning: drag, strength, and a strength factor for midair, each kept
 * non-negative in the inspector by Min(0).
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Balancing/Wheel", order = 1)]
public class DataWheel : DataBalancing
{
    [Header("ROLL")]
    [SerializeField, Min(0)] private float _drag = .5f;
    [SerializeField, Min(0)] private float _strength = 17f;
    [SerializeField, Min(0)] private float _strengthFactorAppliedMidair = .3f;

    public float drag => _drag;
    public float strength => _strength;
    public float strengthFactorAppliedMidair => _strengthFactorAppliedMidair;
}
