/*
 * Holds the grappler's tuning: grapple reach and travel time, swing strength and drag, climbing
 * and rappelling speeds, and the cost-related settings of the visual rope simulation. Every value
 * is an inspector-edited field behind a read-only property.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Balancing/JobGrappler", order = 1)]
public class DataJobGrappler : DataBalancing
{
    //-----------------------------------------------
    // SWING
    //-----------------------------------------------
    [Header("GRAPPLE")]
    [SerializeField] private float _reach = 16f;
    /// <summary>
    /// This is a separate serialized value from _reach. Its default of 256 is 16 squared, matching
    /// the default reach, and the Eval attribute names _reach along with a squaring expression.
    /// </summary>
    [SerializeField, Eval("_reach", "{}^2")] private float _squaredReach = 256f;
    [SerializeField] private float _timeToReachTarget = 0.2f;
    [SerializeField] private float _minRopeSize = 5f;
    [Header("SWING")]
    [Tooltip("Wait for the grapple to reach its target before starting the pendulum motion")]
    [SerializeField] private bool _waitForReach = false;

    public float reach => _reach;
    public float squaredReach => _squaredReach;
    public float timeToReachTarget => _timeToReachTarget;
    public float minRopeSize => _minRopeSize;
    public bool waitForReach => _waitForReach;

    [Header("Rope (visual only)")]
    [Tooltip("Controls the gravity strength applied to the rope")]
    [SerializeField, Min(0)] private float _ropeGravity = 0.5f;
    /// <summary>
    /// The 0.1 floor on the segment length below keeps it above zero.
    /// </summary>
    [Tooltip("The smaller the segments, the better the corde behaves (but it comes at a cost)")]
    [SerializeField, Min(.1f)] private float _ropeSegmentLength = .3f;
    /// <summary>
    /// Range(1, 200) on the field below guarantees at least one iteration per frame from the
    /// inspector.
    /// </summary>
    [Tooltip("More iterations means a better looking rope (but it comes at a cost)")]
    [SerializeField, Range(1, 200)] private int _ropeIterationsPerFrame = 20;
    [Tooltip("Forces a pendulum motion whatever the speed is when throwing the grapple")]
    [SerializeField] private bool _immediateStretching = true;
    
    public float ropeGravity => _ropeGravity;
    public float ropeSegmentLength => _ropeSegmentLength;
    public int ropeIterationsPerFrame => _ropeIterationsPerFrame;
    public bool immediateStretching => _immediateStretching;

    [SerializeField] private float _strength = 9f;
    [SerializeField] private float _drag = 0.7f;
    /// <summary>
    /// Range(0, 1) limits this coefficient to a fraction.
    /// </summary>
    [SerializeField, Range(0, 1)] private float _alignWithTheRopeCoeff = .7f;
    [SerializeField, Min(0)] private float _climbingSpeed = 3f;
    [SerializeField, Min(0)] private float _rappellingSpeed = 9f;

    public float strength => _strength;
    public float drag => _drag;
    public float alignWithTheRopeCoeff => _alignWithTheRopeCoeff;
    public float climbingSpeed => _climbingSpeed;
    public float rappellingSpeed => _rappellingSpeed;
}
