/*
 * Walks the entity to an elevation supplier's bottom position using the inherited go-to logic. On
 * arrival it hands the entity's KappaController and the followed target to the supplier so the
 * supplier can carry it up. During each physics step it returns to the saved controller state once
 * the target is vertically near. It forces a jump if the entity is within 3 units horizontally of
 * the supplier bottom but has dropped too far below it.
 */
using UnityEngine;

public class MastaGoToElevationSupplierToFollowTargetAI : MastaAbstractGoToAI, IMastaTargeter
{
    private Transform _transform;
    private KappaCollisionInfo collisionInfo;
    private KappaVisualInfo visualInfo;
    private KappaToJump kappaToJump;
    private KappaToGlide kappaToGlide;

    private TargetInformationGiver targetInfo;

    public Transform target { get; set; }
    public IOisterElevationSupplier supplierToGoTo { get; set; }
    public Transform transform => _transform;

    public MastaGoToElevationSupplierToFollowTargetAI()
    {
        // The run threshold is set on the inherited move sub-state at construction, so it applies
        // to every entry into this state.
        moveToTargetAI.distanceFromWhichToRun = 1.5f;

        targetInfo = new TargetInformationGiver(this);
    }

    public override void OnEnter()
    {
        base.OnEnter();

        this.InitProvider(ref collisionInfo);
        this.InitProvider(ref visualInfo);
        this.InitAction(ref kappaToJump);

        _transform = brainTransform;
    }

    protected override void OnDestinationReached()
    {
        base.OnDestinationReached();

        supplierToGoTo.MakeFollowTargetAIToGoUp(brain.GetConcreteCapacityOfType<KappaController>(), target);
    }

    public override void FixedUpdateMasta(float fdt)
    {
        base.FixedUpdateMasta(fdt);

        // This check runs before the fall test, so no jump is forced in a step where the state is
        // being left.
        if (targetInfo.IsVerticallyNear())
        {
            GoBackToSavedState();

            return;
        }

        if (FellTooLowComparedToSupplier())
        {
            // A jump is forced only from the ground or while falling, never while still rising.
            if (collisionInfo.IsGrounded() || collisionInfo.IsFalling())
            {
                kappaToJump?.ForceJump(0);
            }
        }
    }

    private void GoBackToSavedState()
    {
        GoBackToSavedControllerState();
    }

    private bool HorizontallyNearSupplier()
    {
        return Mathf.Abs(transform.position.x - supplierToGoTo.BottomPosition.x) <= 3f;
    }

    private bool TooLowComparedToSupplier()
    {
        // The threshold is the bottom y minus (visual top y minus 0.5), or minus 3 when there is
        // no visual info. With bottom y 10 and top y 1.5, the entity counts as too low at y 9 or
        // below.
        return transform.position.y <= supplierToGoTo.BottomPosition.y - (visualInfo?.top.y - 0.5f ?? 3f);
    }

    private bool FellTooLowComparedToSupplier()
    {
        return HorizontallyNearSupplier() && TooLowComparedToSupplier();
    }

    private bool CanJump()
    {
        return kappaToJump?.CanJump() ?? false;
    }
}
