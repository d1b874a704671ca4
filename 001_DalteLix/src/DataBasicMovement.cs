/*
 * Holds movement tuning values as a ScriptableObject asset, created from the
 * Lanravex/Balancing/BasicMovement asset menu. Each setting is a private serialized field edited
 * in the Inspector and exposed through a getter-only property, so other code can read it but not
 * change it. Jump forces are reached by index and a length rather than as an array.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Balancing/BasicMovement", order = 1)]
public class DataBasicMovement : DataBalancing
{
    [Header("MOVE")]
    [SerializeField]
    private float _horizontalMoveSpeed = 8f;
    public float horizontalMoveSpeed => _horizontalMoveSpeed;
    [SerializeField]
    private float _horizontalSprintSpeed = 13f;
    public float horizontalSprintSpeed => _horizontalSprintSpeed;
    [SerializeField]
    private float _timeBeforeSprint = 2.5f;
    public float timeBeforeSprint => _timeBeforeSprint;
    /// <summary>
    /// Range keeps this between 0 and 1 in the Inspector only; code assigning the field directly is
    /// not limited.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f)]
    private float _midairControlRatio = 1.0f;
    public float midairControlRatio => _midairControlRatio;

    [Header("SLIDE")]
    [SerializeField, Min(0.0f)]
    private float _slideSpeed = 10.0f;
    public float slideSpeed => _slideSpeed;
    [SerializeField, Range(0, 90)]
    private int _maxSlopeAngle = 50;
    public int maxSlopeAngle => _maxSlopeAngle;

    [Header("CLIMB")]
    [SerializeField]
    private float _climbSpeed = 7f;
    public float climbSpeed => _climbSpeed;

    [Header("JUMP")]
    [SerializeField, Min(0.15f)]
    private float _jumpCooldown = 0.25f;
    public float jumpCooldown => _jumpCooldown;

    [SerializeField]
    private Vector2[] _jumpForces = {
        new Vector2(0.0f, 25.0f),
        new Vector2(0.0f, 22.0f),
    };

    /// <summary>
    /// There is no bounds check, so an index outside 0 to JumpForcesLength() - 1 throws
    /// IndexOutOfRangeException. With the defaults, 0 gives (0, 25) and 1 gives (0, 22).
    /// </summary>
    public Vector2 GetJumpForceAt(int index) => _jumpForces[index];

    public int JumpForcesLength() => _jumpForces.Length;

    [Header("GLIDE")]
    [SerializeField]
    private float _initialGlidingSpeed = 4.0f;
    public float initialGlidingSpeed => _initialGlidingSpeed;

    [SerializeField]
    private float _finalGlidingSpeed = 3.0f;
    public float finalGlidingSpeed => _finalGlidingSpeed;

    [SerializeField]
    private float _glideSpeedDecreaseDuration = 1.0f;
    public float glideSpeedDecreaseDuration => _glideSpeedDecreaseDuration;

    [SerializeField]
    private float _glideFallSpeed = 3.0f;
    public float glideFallSpeed => _glideFallSpeed;

    [SerializeField]
    private float _glideDuration = 5.0f;
    public float glideDuration => _glideDuration;

    [Header("SWIM")]
    [SerializeField, Min(0.0f)]
    private float _swimSpeed = 6.0f;
    public float swimSpeed => _swimSpeed;
    [SerializeField, Min(0.0f)]
    private float _archimedeStrength = 120.0f;
    public float archimedeStrength => _archimedeStrength;
    [SerializeField, Min(0.0f)]
    private float _maxBreathHoldingDuration = 5.0f;
    public float maxBreathHoldingDuration => _maxBreathHoldingDuration;

    [Header("DASH")]
    [SerializeField, Min(0.01f)]
    private float _dashVelocity = 17.0f;
    public float dashVelocity => _dashVelocity;
    [SerializeField]
    public AnimationCurve _dashCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
    public AnimationCurve dashCurve => _dashCurve;
}
