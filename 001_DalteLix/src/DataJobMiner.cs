/*
 * Stores the miner's throw tuning: start speed, duration, a speed curve over the throw, and the
 * return speed.
 */
using UnityEngine;

/// <summary>
/// CreateAssetMenuAttribute is the full name of the same attribute that the other assets write as
/// CreateAssetMenu.
/// </summary>
[CreateAssetMenuAttribute(menuName = "Lanravex/Balancing/JobMiner", order = 1)]
public class DataJobMiner : DataBalancing
{
    [Header("THROW")]
    [SerializeField] private float _throwStartSpeed = 35f;
    [SerializeField] private float _throwDuration = .7f;
    [SerializeField] private AnimationCurve _throwSpeedCurve = AnimationCurve.Linear(0, 0, 1, 1);
    [SerializeField] private float _throwReturnSpeed = 45f;

    public float throwStartSpeed => _throwStartSpeed;
    public float throwDuration => _throwDuration;
    public AnimationCurve throwSpeedCurve => _throwSpeedCurve;
    public float throwReturnSpeed => _throwReturnSpeed;
}
