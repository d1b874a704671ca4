/*
 * Approaches a snap target using horizontal move and auto-jump sub-states at speed factor 1.8.
 * Each step runs three checks in order. First, it jumps when horizontally near a target that is
 * too high. Second, it saves itself and dashes through MastaDashTowardsAI when the target is
 * beyond 8. Third, it switches to MastaSnapedAI when the target is above and within 3 on the
 * ground, or within 5 in the air.
 */
using UnityEngine;

public class MastaTransitToSnapAI : MachinaStateComposite
{
    private MoveHorizontallyToTargetAI moveToTarget;

    private TargetInformationGiver targetInfo;
    private KappaCollisionInfo collisionInfo;
    private KappaToJump kappaToJump;
    private KappaToMove kappaToMove;

    public Transform target { get; set; }

    private float TOO_FAR_AWAY_DISTANCE = 8;
    private float GROUNDED_DISTANCE_TO_REACH_TO_SNAP = 3;
    private float MIDAIR_DISTANCE_TO_REACH_TO_SNAP = 5;

    public MastaTransitToSnapAI()
    {
        moveToTarget = new MoveHorizontallyToTargetAI();
        moveToTarget.distanceFromTargetToReach = 1;
        moveToTarget.distanceFromWhichToRun = 1.5f;
        AddSubState(moveToTarget);

        AddSubState(new AutoJumpAI());
    }

    public override void OnEnter()
    {
        base.OnEnter();

        this.InitProvider(ref collisionInfo);
        this.InitAction(ref kappaToJump);
        this.InitAction(ref kappaToMove);

        moveToTarget.target = target;

        if ( targetInfo == null )
        {
            // The constructor argument covers the first entry only. SetTarget below updates a
            // reused instance that is entered with a new target.
            targetInfo = new TargetInformationGiver(brainTransform, target);
        }
        
        targetInfo.SetTarget(target);

        kappaToMove?.SetSpeedFactor(1.8f);
    }

    public override void OnExit()
    {
        base.OnExit();

        kappaToMove?.SetSpeedFactor(1);
    }

    public override void FixedUpdateMasta(float fdt)
    {
        base.FixedUpdateMasta(fdt);

        JumpIfNeeded();
        DashIfTooFarAway();
        SnapIfCloseEnough();
    }

    private void JumpIfNeeded()
    {
        if (JumpIsNeeded())
        {
            // A jump is requested from the ground or while falling, not while still rising.
            if ( collisionInfo.IsGrounded() || collisionInfo.IsFalling() )
            {
                kappaToJump?.TryJump( 0 );
            }
        }
    }

    private bool JumpIsNeeded()
    {
        return targetInfo.IsHorizontallyNear() && targetInfo.IsTooHigh();
    }

    private void DashIfTooFarAway()
    {
        if ( !targetInfo.IsAt( TOO_FAR_AWAY_DISTANCE ) )
        {
            Dash();
        }
    }
    
    private void Dash()
    {
        SaveControllerState(this);

        var state = this.GetControllerStateOfType<MastaDashTowardsAI>();
        state.target = target;
        // The dash aims half a unit below the target.
        state.relativePosToTarget = Vector2.down * 0.5f;
        SetControllerState(state);
    }

    private void SnapIfCloseEnough()
    {
        // The snap range is larger in the air (5) than on the ground (3).
        float distance = collisionInfo.IsGrounded() ? GROUNDED_DISTANCE_TO_REACH_TO_SNAP : MIDAIR_DISTANCE_TO_REACH_TO_SNAP;
        
        if ( targetInfo.IsAt( distance ) && targetInfo.IsAbove() )
        {
            SnapToTarget();
        }
    }

    private void SnapToTarget()
    {
        var state = this.GetControllerStateOfType<MastaSnapedAI>();
        state.target = target;
        SetControllerState(state);
    }
}
