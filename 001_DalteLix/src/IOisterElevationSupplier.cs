using UnityEngine;

/// <summary>
/// Something a brain can use to climb higher (ladder, bumper, jump point), listed in TinyFacebook.
/// </summary>
public interface IOisterElevationSupplier : iTiniesFacebook
{
    Transform transform { get; }
    Vector2 BottomPosition { get; }
    Bounds Bounds { get; }

    float ComputeReachableHeightFor(BrainBase brain);
    void MakeFollowTargetAIToGoUp(KappaController aiController, Transform target);

    /// <summary>
    /// True when the supplier is gone, including a destroyed Unity object.
    /// </summary>
    bool IsNull() => TiniesTools.IsNull(this);
}
