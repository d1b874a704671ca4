/*
 * Holds the tunable numbers for tiny formations: member colors, recruitment radii, follow
 * distances, stacking jump and sway, compression, ejection strength and rope settings. Each value
 * is a private serialized field that is edited on the asset in the Unity inspector. Each is
 * exposed through a read-only property with the same name minus the underscore. The class computes
 * nothing itself, so behaviour comes entirely from the code that reads these properties.
 */
using System;
using UnityEngine;

/// <summary>
/// Makes this asset creatable from the Create menu under the Lanravex balancing entries, with the
/// same order value as the other balancing assets.
/// </summary>
[CreateAssetMenu(menuName = "Lanravex/Balancing/Formations", order = 1)]
public class DataFormations : DataBalancing
{
    //-----------------------------------------------
    // Colors
    //-----------------------------------------------
    [Header("Colors")]
    [SerializeField] private Color _defaultColor = Color.white;
    /// <summary>
    /// Has no initializer and is filled on the asset, so readers may receive a zero-length array.
    /// </summary>
    [SerializeField] private Color[] _colors;

    //-----------------------------------------------
    // Recruitment
    //-----------------------------------------------
    [Header("RECRUITMENT")]
    [Tooltip("The radius used when recruiting near tinies")]
    [SerializeField, Min(0f)] private float _nearRadius = 2f;
    [Tooltip("The input holding time for triggering all tinies recruitment")]
    [SerializeField, Min(0f)] private float _inputHoldingDuration = 0.5f;
    [Tooltip("The radius used when trying to recruit all tinies")]
    [SerializeField, Min(0f)] private float _maxRadius = 25f;

    public float nearRadius => _nearRadius;
    public float inputHoldingDuration => _inputHoldingDuration;
    public float maxRadius => _maxRadius;
    public Color defaultColor => _defaultColor;
    /// <summary>
    /// Returns the serialized array itself rather than a copy, so writing an element through this
    /// property changes the asset's data.
    /// </summary>
    public Color[] colors => _colors;

    //-----------------------------------------------
    // Follow
    //-----------------------------------------------
    [Header("FOLLOW")]
    [SerializeField] private float _distanceFromTargetToReach = 1.33f;
    /// <summary>
    /// Like the reach distance above it, this value has no Min attribute, so the inspector accepts
    /// negatives; the default of 3 is larger than the 1.33 reach distance.
    /// </summary>
    [SerializeField] private float _distanceFromWhichToRun = 3f;
    [Tooltip("The maximum distance before the member is ejected from the group")]
    [SerializeField, Min(0f)] private float _maxDistanceFromLeader = 30f;

    public float distanceFromTargetToReach => _distanceFromTargetToReach;
    public float distanceFromWhichToRun => _distanceFromWhichToRun;
    public float maxDistanceFromLeader => _maxDistanceFromLeader;

    //-----------------------------------------------
    // Stack
    //-----------------------------------------------
    [Header("STACK")]
    [Tooltip("The height by tiny required to be able to stack : totalHeight = requiredHeight * tiniesCount")]
    [SerializeField] private float _requiredHeight = 2.5f;

    /// <summary>
    /// Using the tooltip's formula, three tinies at the default of 2.5 need a total height of 7.5.
    /// </summary>
    public float requiredHeight => _requiredHeight;

    /// <summary>
    /// The Min(0.1f) floor on the jump duration below keeps it above zero in the inspector.
    /// </summary>
    [Header("Initial Jump")]
    [SerializeField, Min(0.1f)] private float _initialJumpDuration = 0.6f;
    /// <summary>
    /// The default is a straight line from (0,0) to (1,1), so x changes at a constant rate until
    /// the curve is reshaped on the asset.
    /// </summary>
    [Tooltip("Animation curve to control the x position behavior during the animation (a linear curve is fine)")]
    [SerializeField] private AnimationCurve _horizontalCurve = AnimationCurve.Linear(0, 0, 1, 1);
    /// <summary>
    /// This curve also defaults to a linear 0-to-1 line, so the parabolic shape the tooltip
    /// recommends has to be drawn on the asset.
    /// </summary>
    [Tooltip("Animation curve to control the y position behavior during the animation (a parabolic curve is recommended)")]
    [SerializeField] private AnimationCurve _verticalCurve = AnimationCurve.Linear(0, 0, 1, 1);
    [Tooltip("The relative height in relation to the one below")]
    [SerializeField, Min(0f)] private float _relativeYPos = 1.6f;

    public float initialJumpDuration => _initialJumpDuration;
    public AnimationCurve horizontalCurve => _horizontalCurve;
    public AnimationCurve verticalCurve => _verticalCurve;
    public float relativeYPos => _relativeYPos;

    [Header("In Position")]
    [Tooltip("The strength with which an entity is bound to its x position in the stack")]
    [SerializeField, Min(5f)] private float _xLerpStrength = 40f;
    /// <summary>
    /// Both lerp strengths in this section have an inspector floor of 5.
    /// </summary>
    [Tooltip("The strength with which an entity is bound to its y position in the stack")]
    [SerializeField, Min(5f)] private float _yLerpStrength = 25f;
    [Tooltip("Added angle to make it look like the stack is falling backwards.")]
    [SerializeField, Min(0f)] private float _additionalAngle = 20f;
    /// <summary>
    /// Range(0,1) shows a slider and limits the value to that interval, and the same applies to
    /// inertiaByTiny below.
    /// </summary>
    [SerializeField, Range(0f, 1f)] private float _stackSpeedFactor = .95f;
    [SerializeField, Range(0f, 1f)] private float _inertiaByTiny = 0.1f;
    /// <summary>
    /// Each of these four Vector2 settings stores two numbers in x and y, for example 0.1 and 0.2
    /// here, and nothing enforces an order between them.
    /// </summary>
    [SerializeField] private Vector2 _unstablePositionRange = new(.1f, .2f);
    [SerializeField] private Vector2 _unstablePositionSpeedRange = new(.6f, .9f);
    [SerializeField] private Vector2 _unstableRotationRange = new(5f, 10f);
    [SerializeField] private Vector2 _unstableRotationSpeedRange = new(.8f, 1.1f);

    public float xLerpStrength => _xLerpStrength;
    public float yLerpStrength => _yLerpStrength;
    public float additionalAngle => _additionalAngle;
    public float stackSpeedFactor => _stackSpeedFactor;
    public float inertiaByTiny => _inertiaByTiny;
    public Vector2 unstablePositionRange => _unstablePositionRange;
    public Vector2 unstablePositionSpeedRange => _unstablePositionSpeedRange;
    public Vector2 unstableRotationRange => _unstableRotationRange;
    public Vector2 unstableRotationSpeedRange => _unstableRotationSpeedRange;

    [Header("Compression")]
    [SerializeField, Min(0f)] private float _uncompressedRelativeYPos = 2f;
    /// <summary>
    /// The 0.01 floor keeps the compression duration above zero.
    /// </summary>
    [SerializeField, Min(.01f)] private float _compressionDuration = 1.2f;
    [SerializeField, Min(0f)] private float _compressedRelativeYPos = .9f;
    [SerializeField] private AnimationCurve _compressionCurve = AnimationCurve.Linear(0, 0, 1, 1);

    public float uncompressedRelativeYPos => _uncompressedRelativeYPos;
    public float compressionDuration => _compressionDuration;
    public float compressedRelativeYPos => _compressedRelativeYPos;
    public AnimationCurve compressionCurve => _compressionCurve;

    [Header("Ejection")]
    [SerializeField] private float _fixedStrength = 45f;
    [SerializeField] private float _additionnalStrengthByTinies = 7.5f;

    public float fixedStrength => _fixedStrength;
    public float additionnalStrengthByTinies => _additionnalStrengthByTinies;

    /// <summary>
    /// Min(0) keeps both rope values non-negative in the inspector.
    /// </summary>
    [Header("ROPE")]
    [SerializeField, Min(0)] private float _ropeGravityStrength = 2f;
    [SerializeField, Min(0)] private float _ropeRelativeYPos = 2.5f;

    public float ropeGravityStrength => _ropeGravityStrength;
    public float ropeRelativeYPos => _ropeRelativeYPos;
}
