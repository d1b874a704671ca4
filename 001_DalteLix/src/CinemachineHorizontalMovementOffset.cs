/*
 * A Cinemachine extension that leads the camera sideways in the direction the followed target
 * moves. In the Body stage, when no blend is running, it tracks the target's x and counts still
 * frames. It lerps an offset toward plus or minus data.offset while moving, and back to zero after
 * more than 10 still frames. The offset is added as a position correction. State resets on
 * negative deltaTime, and again on going live after an exit blend has completed.
 */
using Cinemachine;
using UnityEngine;

public class CinemachineHorizontalMovementOffset : CinemachineExtension
{
    public DataCameraOffset data;
    
    private float curOffset = 0f;
    /// <summary>
    /// Starts above the 10-frame threshold so there is no lead until movement is seen.
    /// </summary>
    private int immobileFrameCount = 100;
    private int movementDirection = 1;
    
    private float lastX = 0f;
    private CinemachineBrain brain;
    private CinemachineBlend exitBlend;

    public override bool OnTransitionFromCamera(ICinemachineCamera fromCam, Vector3 worldUp, float deltaTime)
    {
        if (exitBlend != null && exitBlend.IsComplete)
        {
            curOffset = 0f;
            immobileFrameCount = 100;
            lastX = VirtualCamera.Follow.position.x;
        }

        return base.OnTransitionFromCamera(fromCam, worldUp, deltaTime);
    }

    protected override void PostPipelineStageCallback(
        CinemachineVirtualCameraBase vcam,
        CinemachineCore.Stage stage,
        ref CameraState state,
        float deltaTime)
    {
        if (data == null)
        {
            return;
        }

        if (deltaTime < 0)
        {
            curOffset = 0;
            immobileFrameCount = 100;
            lastX = vcam.Follow.position.x;
            return;
        }

        if (stage == CinemachineCore.Stage.Body)
        {
            if (brain == null)
            {
                brain = CinemachineCore.Instance.FindPotentialTargetBrain(vcam);
            }
            
            // During a blend the offset is frozen and the active blend is stored, so a later
            // transition can check whether that exit blend finished.
            if (!brain.IsBlending)
            {
                KeepTrackOfUsefulData(vcam.Follow);
                
                float targetOffset = ComputeDesiredOffset();
                float offsetSpeed = ComputeDesiredSpeedBaseOn(targetOffset);

                // The t value is speed times deltaTime: a speed of 5 at 0.02 s covers 10% of the
                // remaining gap this frame.
                curOffset = Mathf.Lerp(curOffset, targetOffset, offsetSpeed * deltaTime);
            }
            else
            {
                exitBlend = brain.ActiveBlend;
            }
            state.PositionCorrection += Vector3.right * curOffset;
        }
    }

    private void KeepTrackOfUsefulData(Transform target)
    {
        
        if (HasMovedSincePreviousFrame(target))
        {
            immobileFrameCount = 0;
            movementDirection = HasMovedRightSincePreviousFrame(target) ? 1 : -1;
        }
        else
        {
            immobileFrameCount++;
        }

        lastX = target.position.x;
    }

    private bool HasMovedSincePreviousFrame(Transform target)
    {
        // A change under 0.1 units per frame counts as still, so slow drift still lets the offset
        // return to zero.
        return Mathf.Abs(target.position.x - lastX) > 0.1f;
    }
    
    private bool HasMovedRightSincePreviousFrame(Transform target)
    {
        return target.position.x - lastX > 0f;
    }

    private float ComputeDesiredOffset()
    {
        if (IsImmobile())
        {
            return 0f;
        }

        return IsMovingRight() ? data.offset : -data.offset;
    }

    private bool IsImmobile()
    {
        return immobileFrameCount > 10;
    }
    
    private bool IsMovingRight()
    {
        return movementDirection == 1;
    }

    private float ComputeDesiredSpeedBaseOn(float targetOffset)
    {
        return targetOffset != 0 ? data.applyOffsetSpeed : data.getBackToPositionSpeed;
    }
}
