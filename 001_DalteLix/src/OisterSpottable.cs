/*
 * Spottable objects pull the camera and the finder's gaze. Being found adds a weighted focus point
 * on the finder's local camera proxy and, with drawAttention, makes it look at the object; being
 * unfound undoes both. Selection also adds the transform to the Cinemachine target group and
 * removes it on unselect. OisterSpottable only adds the subscription on materialize.
 */
using Cysharp.Threading.Tasks;
using fwp.industries.facebook;
using DalteLix.Animotion;
using UnityEngine;

public abstract class OisterAbstractSpottable : OisterFindable, IOisterReachable
{
    [MinAttribute(0)] public float distance = 10;
    /// <summary>
    /// Evaluated as the square of distance, e.g. 10 gives 100; returned by squaredReachDistance.
    /// </summary>
    [EvalAttribute("distance", "{}^2"), SerializeField] private float squaredDistance = 100;
    public float reachDistance => distance;
    public float squaredReachDistance => squaredDistance;

    [MinAttribute(0)] public float focusPointWeight = 1f;
    [MinAttribute(0)] public float focusPointTransitionDuration = 1;

    [Tooltip("If true, will make the spotter look in its direction")]
    public bool drawAttention = true;


    protected override void FoundBy(BrainBase brain)
    {
        base.FoundBy(brain);

        // A capacity the brain lacks is skipped by the null-conditional call.
        brain.GetConcreteCapacityOfType<KappaLocalCameraProxy>()
            ?.AddFocusPoint(transform, focusPointWeight, focusPointTransitionDuration);

        if (drawAttention)
        {
            brain.GetConcreteCapacityOfType<KappaToLookAt>()
                ?.LookAt(transform);
        }
    }

    protected override void UnfoundBy(BrainBase brain)
    {
        base.UnfoundBy(brain);

        brain.GetConcreteCapacityOfType<KappaLocalCameraProxy>()
            ?.RemoveFocusPoint(transform, focusPointTransitionDuration);

        if (drawAttention)
        {
            brain.GetConcreteCapacityOfType<KappaToLookAt>()
                ?.StopLooking();
        }
    }

    protected override void FoundBySelection(BrainBase brain)
    {
        base.FoundBySelection(brain);

        // Fire-and-forget: the async add is started and not awaited.
        GetCinemachineTargetGroup()
            .AddMember(transform, focusPointWeight, focusPointTransitionDuration)
            .Forget();
    }

    protected override void UnfoundBySelection(BrainBase brain)
    {
        base.UnfoundBySelection(brain);

        GetCinemachineTargetGroup()
            .RemoveMember(transform, focusPointTransitionDuration)
            .Forget();
    }

    protected CinemachineTargetGroupProxy GetCinemachineTargetGroup()
    {
       // The cast requires the camera manager's eye to be the Cinemachine implementation.
       return ((TiniesCameraMgrCinemachine)TiniesCameraMgr.eye).targetGroup;
    }
}

public class OisterSpottable : OisterAbstractSpottable
{

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        TinyFacebook.sub(this);
    }

}
