/*
 * Stores the diver's dive and dash tuning, and keeps the dash impulses in an array that is read by
 * index rather than exposed as a property.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Balancing/JobDiver", order = 1)]
public class DataJobDiver : DataBalancing
{
    //---------------------------------------
    // Diving
    //---------------------------------------
    [Header("DIVE")]
    [SerializeField] float _gapDistanceToDiveFromTheAir = 5f;
    /// <summary>
    /// Fields with no access modifier, such as this one, are still private in C#.
    /// </summary>
    [SerializeField] float _drag = 2f;
    [SerializeField] private float _motionStrength = 50f;
    [SerializeField, Min(0f)] private float _midairControlRatio = .5f;
    [SerializeField, Min(0f)] private float _gainableXVelocityAfterJump = 5f;

    public float gapDistanceToDiveFromTheAir => _gapDistanceToDiveFromTheAir;
    public float drag => _drag;
    public float motionStrength => _motionStrength;
    public float midairControlRatio => _midairControlRatio;
    public float gainableXVelocityAfterJump => _gainableXVelocityAfterJump;

    /// <summary>
    /// The default holds three impulses: 20, 40 and 80. GetImpulseAt does no bounds check, so an
    /// index outside 0 to ImpulsesLength() minus one throws IndexOutOfRangeException.
    /// </summary>
    [SerializeField] private float[] _impulses = { 20f, 40f, 80f };
    [SerializeField] private float _dashCooldown = 0.5f;

    public float GetImpulseAt(int index)
    {
        return _impulses[index];
    }
    public int ImpulsesLength()
    {
        return _impulses.Length;
    }
    public float dashCooldown => _dashCooldown;

    [SerializeField, Min(0)] private float _dashComboTiming = 1.5f;
    [SerializeField, Min(0)] float _dashComboTimingError = 0.2f;
    
    public float dashComboTiming => _dashComboTiming;
    public float dashComboTimingError => _dashComboTimingError;
}
