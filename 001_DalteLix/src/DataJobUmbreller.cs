/*
 * Holds the umbrella job's tuning: drag, maximum falling speed, a vertical slowdown factor for
 * deployment, horizontal motion strength, and a gravity-scale curve.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Balancing/JobUmbreller", order = 1)]
public class DataJobUmbreller : DataBalancing
{
    //-----------------------------------------------
    // Umbrella
    //-----------------------------------------------
    [Header("UMBRELLA")]
    [SerializeField] private float _drag = 2f;
    [SerializeField] private float _fallingMaxSpeed = 4f;
    [SerializeField] private float _deploymentVerticalSpeedDecreaseFactor = .4f;
    [SerializeField] private float _horizontalMotionStrength = 50f;
    /// <summary>
    /// The curve is linear from (0,0) to (1,1) by default, and no Range or Min attribute constrains
    /// any value in this asset.
    /// </summary>
    [SerializeField] private AnimationCurve _gravityScaleInAirFlowCurve = AnimationCurve.Linear(0, 0, 1, 1);

    public float drag => _drag;
    public float fallingMaxSpeed => _fallingMaxSpeed;
    public float deploymentVerticalSpeedDecreaseFactor => _deploymentVerticalSpeedDecreaseFactor;
    public float horizontalMotionStrength => _horizontalMotionStrength;
    public AnimationCurve gravityScaleInAirFlowCurve => _gravityScaleInAirFlowCurve;
}
