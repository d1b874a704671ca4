/*
 * A Cinemachine extension that sets the field of view from how far the tracked point is from a
 * reference point. In the Body stage it measures a 2D distance and maps it linearly from the
 * near/far distance range onto the near/far FOV range. It then eases toward that target with
 * optional damping and writes the result into the lens.
 */
using Cinemachine;
using UnityEngine;
using Cinemachine.Utility;

public class CinemachineDistanceFromPointZoom : CinemachineExtension
{
    public Transform referencePoint;
    public bool useFollow = true;
    public bool ignoreTargetGroup;
    
    [Min(0)] public float nearDistance = 2;
    [Min(0)] public float farDistance = 20;

    [Range(1,179)] public float nearFOV = 60;
    [Range(1,179)] public float farFOV = 90;
    [Range(0,20)] public float damping = 1;
    
    
    private float fov;
    private CinemachineTargetGroup _targetGroup;
    private CinemachineTargetGroup targetGroup
    {
        get
        {
            if (_targetGroup == null)
            {
                // Cached on first use, so after a later Follow change the old group is still
                // returned.
                _targetGroup = VirtualCamera.Follow.GetComponent<CinemachineTargetGroup>();
            }
            return _targetGroup;
        }
    }
    
    protected override void OnEnable()
    {
        base.OnEnable();
        fov = farFOV;
    }
    
    protected override void PostPipelineStageCallback(
        CinemachineVirtualCameraBase vcam, 
        CinemachineCore.Stage stage, ref CameraState state, 
        float deltaTime)
    {
            if (referencePoint == null)
            {
                return;
            }

    
            if (stage == CinemachineCore.Stage.Body)
            {
                var pos = GetPosition(vcam, ref state);

                // Distance is 2D and ignores z. With near 2, far 20 and distance 11, the
                // interpolation is 0.5 and the FOV is 75 for the default 60 to 90 range.
                var position = Vector2.Distance(pos, referencePoint.position);
                var interpolation = Mathf.InverseLerp(nearDistance, farDistance, position);
                var targetFov = Mathf.Lerp(nearFOV, farFOV, interpolation);

                // Snaps without damping when there is no valid previous state, when deltaTime is
                // negative (Cinemachine's reset signal), or when damping is off.
                if (!VirtualCamera.PreviousStateIsValid || deltaTime < 0 || damping <= 0)
                    fov = targetFov;
                else
                {
                    float delta = targetFov - fov;
                    fov = fov
                        + (damping != 0 ? 
                            Damper.Damp(delta, damping, deltaTime) : delta);
                }

                var lens = state.Lens;
                lens.FieldOfView = fov;
                state.Lens = lens;
            }
    }

    private Vector2 GetPosition(CinemachineVirtualCameraBase vcam, ref CameraState state)
    {
        if (!useFollow || vcam.Follow == null)
        {
            return state.RawPosition;
        }


        if (!ignoreTargetGroup)
        {
            return vcam.Follow.position;
        }

        // With ignoreTargetGroup set, tracks the first member of a target group on the Follow
        // object rather than the Follow transform itself.
        return targetGroup != null ? targetGroup.m_Targets[0].target.position : vcam.Follow.position;
    }
}
