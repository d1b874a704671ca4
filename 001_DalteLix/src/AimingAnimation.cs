/*
 * Scrubs an aiming animation state toward the angle of a target instead of letting it play. Update
 * waits until the aiming bool is on and the animator has entered the aiming state. It then aims at
 * the target when the target lies in the facing direction, and holds 90 degrees otherwise.
 */
using UnityEngine;

public class AimingAnimation
{
    private IKappaToAim kappaToAim;

    private bool isAiming;

    private const float ROTATION_SPEED = 2;

    public AimingAnimation(IKappaToAim kappaToAim)
    {
        this.kappaToAim = kappaToAim;
        isAiming = false;
    }

    public void SetAimActive(bool value)
    {
        kappaToAim.animator.SetBool(kappaToAim.aimingBool, value);
        // Clears the entered flag so the aiming-state check runs again after each toggle.
        isAiming = false;
    }

    public void Update(float dt)
    {
        if (kappaToAim.target == null)
            return;

        if (!kappaToAim.animator.GetBool(kappaToAim.aimingBool))
            return;

        if (!isAiming)
        {
            isAiming = IsInAimingState();
        }

        if (isAiming)
        {
            if (TargetIsInFront())
                AimTarget(dt);
            else
                SetAimAngle(90, dt);
        }
    }

    bool IsInAimingState()
    {
        return kappaToAim.animator.GetCurrentAnimatorStateInfo(kappaToAim.aimingLayerName).IsName(kappaToAim.aimingStateName);
    }

    bool TargetIsInFront()
    {
        return Mathf.Sign(kappaToAim.target.position.x - kappaToAim.reference.position.x) == kappaToAim.GetFacingDirection();
    }

    void AimTarget(float dt)
    {
        Vector2 targetDirection = (kappaToAim.target.position - kappaToAim.reference.position).normalized;
        // Angle between the brain's down vector and the target: 0 when the target is straight
        // below, 180 when straight above.
        float angle = Vector2.Angle(kappaToAim.brainTransform.up * -1, targetDirection);

        SetAimAngle(angle, dt);
    }

    void SetAimAngle(float angle, float dt)
    {
        // 0 to 180 degrees maps to normalized time 0 to 1, e.g. 90 gives 0.5; each call moves at
        // most dt * 2, so a full sweep takes half a second.
        float normTime = Mathf.InverseLerp(0, 180, angle);
        var stateInfo = kappaToAim.animator.GetCurrentAnimatorStateInfo(kappaToAim.aimingLayerName);
        float normTimeLerp = Mathf.MoveTowards(stateInfo.normalizedTime, normTime, dt * ROTATION_SPEED);
        kappaToAim.animator.SetStateProgress(kappaToAim.aimingLayerName, normTimeLerp);
    }
}
