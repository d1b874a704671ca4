using UnityEngine;

/// <summary>
/// What AimingAnimation reads to scrub the aiming state towards a target.
/// </summary>
public interface IKappaToAim
{
    Transform reference { get; }
    Transform brainTransform { get; }
    Transform target { get; }
    WrapperAppearance animator { get; }
    string aimingBool { get; }
    string aimingLayerName { get; }
    string aimingStateName { get; }

    int GetFacingDirection();
}
