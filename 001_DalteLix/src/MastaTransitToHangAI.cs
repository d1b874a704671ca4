/*
 * Brings the entity to a hanger target and hangs onto it, while a horizontal move sub-state chases
 * the target's transform at speed factor 1.8. During each physics step it refreshes the target,
 * then jumps, hangs or dashes as needed. It jumps when within 6 horizontally and the target is
 * above at a vertical distance over 4 and up to 7. It hangs when within 4 horizontally and the
 * vertical distance is between 2 and 4; in midair this also requires the target not to be under.
 * It dashes through MastaDashTowardsAI when the rope top is too high or too far away.
 */
using UnityEngine;

public class MastaTransitToHangAI : MachinaStateComposite
{
    private MoveHorizontallyToTargetAI moveToTarget;
    private KappaCollisionInfo collisionInfo;
    private KappaToMove kappaToMove;
    private KappaToHang kappaToHang;
    private KappaToJump kappaToJump;
    private KappaToDash kappaToDash;
    private DataFormations parameters;
    private new Transform transform;

    private TargetInformationGiver targetInfo;

    private const float HORIZONTAL_DISTANCE_FROM_WHICH_TO_HANG = 4;
    private const float MAX_VERTICAL_DISTANCE_FROM_WHICH_TO_HANG = 4;
    private const float MIN_VERTICAL_DISTANCE_FROM_WHICH_TO_HANG = 2;
    private const float HORIZONTAL_DISTANCE_FROM_WHICH_TO_JUMP = 6;
    private const float HORIZONTAL_DISTANCE_FROM_WHICH_TO_DASH = 10;

    public KappaToHang targetKappaToHang { get; set; }
    public int indexInTheRope { get; set; }

    public MastaTransitToHangAI()
    {
        moveToTarget = new MoveHorizontallyToTargetAI();
        moveToTarget.distanceFromTargetToReach = 0.5f;
        moveToTarget.distanceFromWhichToRun = 0.5f;
        AddSubState(moveToTarget);
    }

    public override void OnEnter()
    {
        base.OnEnter();

        this.InitProvider(ref collisionInfo);
        this.InitAction(ref kappaToMove);
        this.InitAction(ref kappaToHang);
        this.InitAction(ref kappaToJump);
        // DashIfNeeded checks for a missing dash action, so this one may stay null.
        this.InitAction(ref kappaToDash, false);

        if (parameters == null)
        {
            KappaBalancing balancing = null;
            
            this.InitProvider(ref balancing);
            
            parameters = balancing.GetChunkOfData<DataFormations>();
        }

        transform = brainTransform;

        if ( targetInfo == null )
        {
            // The info object is built once and reused; its target is replaced at every step.
            targetInfo = new TargetInformationGiver(brainTransform);
        }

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
        
        // Without a hang action nothing happens. Otherwise targetKappaToHang must be set before
        // the first step, because it is used without a null check.
        if ( kappaToHang == null ) return;

        moveToTarget.target = targetKappaToHang.GetTransform();
        targetInfo.SetTarget(targetKappaToHang.GetTransform());
        
        JumpIfNeeded();
        MoveTowardsTarget();
        DashIfNeeded();
    }

    private void JumpIfNeeded()
    {
        if (false == targetInfo.IsHorizontallyAt(HORIZONTAL_DISTANCE_FROM_WHICH_TO_JUMP)) return;

        if (IsAtJumpVerticalDistance() && kappaToJump != null && kappaToJump.CanJump())
        {
            kappaToJump.TryJump(0);
        }
    }

    private bool IsAtJumpVerticalDistance()
    {
        float verticalDistance = targetInfo.VerticalDistanceFromRef();

        // The lower bound reuses the horizontal hang distance (4) and the upper bound is the jump
        // distance plus 1 (7). So jumping covers vertical distances just beyond the 2 to 4 hang
        // range.
        return targetInfo.IsAbove() && verticalDistance > HORIZONTAL_DISTANCE_FROM_WHICH_TO_HANG && verticalDistance <= HORIZONTAL_DISTANCE_FROM_WHICH_TO_JUMP + 1;
    }

    private void MoveTowardsTarget()
    {
        if (false == targetInfo.IsHorizontallyAt(HORIZONTAL_DISTANCE_FROM_WHICH_TO_HANG)) return;

        if (collisionInfo.IsGrounded())
        {
            AtHorizontalDistanceGrounded();
        }
        else
        {
            AtHorizontalDistanceInMidair();
        }
    }

    private void AtHorizontalDistanceGrounded()
    {
        // On the ground only the vertical range is checked. In midair, a target under the entity
        // is also rejected.
        if (false == IsAtHangVerticalDistance()) return;

        HangToTarget();
    }

    private void AtHorizontalDistanceInMidair()
    {
        if (targetInfo.IsUnder()) return;
        if (false == IsAtHangVerticalDistance()) return;

        HangToTarget();
    }

    private bool IsAtHangVerticalDistance()
    {
        float verticalDistance = targetInfo.VerticalDistanceFromRef();

        return verticalDistance <= MAX_VERTICAL_DISTANCE_FROM_WHICH_TO_HANG && verticalDistance >= MIN_VERTICAL_DISTANCE_FROM_WHICH_TO_HANG;
    }

    private void HangToTarget()
    {
        kappaToHang.HangTo(targetKappaToHang);
        // Hanging starts before the switch, so MastaHangedAI enters already hanging.
        this.SetControllerState<MastaHangedAI>();
    }

    private void DashIfNeeded()
    {
        if (kappaToDash == null || false == kappaToDash.CanDash()) return;
        if (false == DashIsNeeded()) return;

        // The state saves itself so the dash state can come back here.
        SaveControllerState(this);

        var state = this.GetControllerStateOfType<MastaDashTowardsAI>();
        state.target = targetKappaToHang.brain.transform;
        // Aims below the rope top by ropeRelativeYPos per rope index, lifted by 1. With 0.8 and
        // index 2 the offset is (0, -0.6).
        state.relativePosToTarget = Vector2.down * parameters.ropeRelativeYPos * GetIndexInTheRope() + Vector2.up;
        SetControllerState(state);
    }

    private bool DashIsNeeded()
    {
        return TopOfRopeIsTooHigh() || TopOfRopeIsTooFarAway();
    }

    private bool TopOfRopeIsTooHigh()
    {
        float verticalPosDiffWithTarget = targetKappaToHang.brain.transform.position.y - transform.position.y;
        int indexInRope = GetIndexInTheRope();
        // With ropeRelativeYPos 0.8 and index 2, roomToGain is 4 + 1.6 = 5.6. The rope top is too
        // high when it is at least 5.6 above the entity.
        float roomToGain = MAX_VERTICAL_DISTANCE_FROM_WHICH_TO_HANG + parameters.ropeRelativeYPos * indexInRope;

        return Mathf.Sign(verticalPosDiffWithTarget) == 1 && verticalPosDiffWithTarget >= roomToGain;
    }

    private int GetIndexInTheRope()
    {
        int indexInRopeAccordingToTarget = targetKappaToHang.UnderEntitiesCount();

        // Uses indexInTheRope while the rope has fewer entities under its top than that; otherwise
        // it uses one past the current count. With indexInTheRope 3: a count of 1 gives 3, and a
        // count of 3 gives 4.
        if (indexInRopeAccordingToTarget < indexInTheRope) return indexInTheRope;
        return indexInRopeAccordingToTarget + 1;
    }

    private bool TopOfRopeIsTooFarAway()
    {
        // Horizontal distance only triggers a dash once the rope under the top has at least
        // indexInTheRope entities.
        if (targetKappaToHang.UnderEntitiesCount() < indexInTheRope) return false;

        return Mathf.Abs(targetKappaToHang.brain.transform.position.x - transform.position.x) >= HORIZONTAL_DISTANCE_FROM_WHICH_TO_DASH;
    }
}
