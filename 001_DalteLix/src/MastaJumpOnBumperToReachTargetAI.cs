/*
 * Jumps onto a bumper and rides its boost toward the target, using two flags as a phase sequence.
 * The phases are: jump, start falling (vertical speed under 0.5), then get bumped (vertical speed
 * positive again). After the bump it leaves once upward speed drops to 13 or less, or once the
 * target is below. Being grounded more than 2 units above the bumper bottom sends it back to the
 * saved state at once.
 */
using UnityEngine;

public class MastaJumpOnBumperToReachTargetAI : MachinaState, IMastaTargeter
{
    private Transform _transform;
    private KappaCollisionInfo collisionInfo;
    private KappaToJump kappaToJump;

    private bool hasFallen;
    private bool hasBumped;

    private TargetInformationGiver targetInfo;

    public Transform target { get; set; }
    public IOisterElevationSupplier bumper { get; set; }

    public Transform transform => _transform;

    public MastaJumpOnBumperToReachTargetAI()
    {
        targetInfo = new TargetInformationGiver(this);
    }

    public override void OnEnter()
    {
        base.OnEnter();

        this.InitProvider(ref collisionInfo);
        this.InitAction(ref kappaToJump);

        _transform = brainTransform;

        // If the entity is airborne on entry, no jump is made and both flags start true. The state
        // then waits only for the speed drop or the target being below.
        hasBumped = hasFallen = true;
        if (collisionInfo.IsGrounded())
        {
            kappaToJump?.TryJump(0);
            hasBumped = hasFallen = false;
        }
    }

    public override void FixedUpdateMasta(float fdt)
    {
        base.FixedUpdateMasta(fdt);

        if (BumperIsTooLow())
        {
            GoBackToSavedState();

            return;
        }

        if (hasBumped)
        {
            if (HasLostEnoughVerticalVelocityToTransit() || targetInfo.IsUnder())
            {
                GoBackToSavedState();
            }
        }
        else if (!hasFallen)
        {
            // The threshold is 0.5 rather than 0, so the slow apex of the jump already counts as
            // falling.
            if (collisionInfo.GetCurrentVelocity().y < 0.5f)
            {
                hasFallen = true;
            }
        }
        else if (collisionInfo.GetCurrentVelocity().y > 0)
        {
            // Any upward speed after falling is taken as the bumper's push.
            hasBumped = true;
        }
    }

    private bool BumperIsTooLow()
    {
        return collisionInfo.IsGrounded() && bumper.BottomPosition.y <= _transform.position.y - 2f;
    }

    private bool HasLostEnoughVerticalVelocityToTransit()
    {
        return collisionInfo.GetCurrentVelocity().y <= 13f;
    }

    private void GoBackToSavedState()
    {
        GoBackToSavedControllerState();
    }
}
