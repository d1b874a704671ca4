/*
 * Lets the creature aim in a direction that turns smoothly toward a requested target direction.
 * StartAiming turns friction on, seeds both directions from the facing side (right when facing is
 * 1, otherwise left) and shows the aiming feedback; StopAiming turns friction and feedback off.
 * Each update steps the current direction toward the target and flips the visual and feedback to
 * match.
 */
using UnityEngine;

public class KappaToAim : KappaAction
{
    KappaVisualInfo visualInfo;
    KappaRigidbody2DProxy rigidBody;

    AimingFeedback aimingFeedback;

    bool aiming;

    Vector2 targetAimingDirection;
    Vector2 aimingDirection;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        visualInfo = brain.GetConcreteCapacityOfType<KappaVisualInfo>();
        rigidBody = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();

        aimingFeedback = brain.GetConcreteCapacityOfType<KappaFeedbacksProxy>().GetFeedbackOfType<AimingFeedback>();
    }

    public void StartAiming()
    {
        if (aiming) {
            return ;
        }
        rigidBody.SetFrictionActive(true);
        aiming = true;
        targetAimingDirection = visualInfo.GetFacingDirection() == 1 ? Vector2.right : Vector2.left;
        aimingDirection = targetAimingDirection;
        aimingFeedback.On();
    }

    public void StopAiming()
    {
        if (!aiming) {
            return ;
        }
        rigidBody.SetFrictionActive(false);
        aiming = false;
        aimingFeedback.Off();
    }

    public void AimIn(Vector2 direction) {
        targetAimingDirection = direction;
    }

    public Vector2 GetAimingDirection() => aimingDirection;

    public override void updateKappa(float dt)
    {
        base.updateKappa(dt);
        UpdateAimingDirection(dt);
    }

    private void UpdateAimingDirection(float dt) {
        // Moves at most 10 units per second along the vector: from right (1,0) to left (-1,0) at
        // dt 0.02 it steps 0.2 per frame and arrives after 10 frames.
        aimingDirection = Vector2.MoveTowards(aimingDirection, targetAimingDirection, 10f * dt);
        Appearance.FlipVisual(aimingDirection.x < 0);
        aimingFeedback.SetDirection(aimingDirection);
    }
}
