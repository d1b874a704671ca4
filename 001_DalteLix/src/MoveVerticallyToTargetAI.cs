/*
 * Handles the vertical part of reaching a target every fixed step. When grounded with the target
 * below, it drops through the platform. When the target is too high and the search cooldown has
 * expired, it looks for an elevation supplier in an area of 13 around the target's position and
 * hands control to the go-to-supplier state. If it finds none, it jumps and waits 0.5 s before
 * searching again.
 */
using UnityEngine;

public class MoveVerticallyToTargetAI : MachinaStateComposite, IMastaTargeter {

    public Transform target { get; set; }
    public bool canUseElevationSuppliers { get; set; }
    public float tooLowDistance { get; set; }
    public Transform transform => _transform;

    Transform _transform;
    float supplierLookForCooldown;

    KappaCollisionInfo collisionInfo;
    KappaTrajectoryInfo trajectoryInfo;
    KappaToMove kappaToMove;
    KappaToJump kappaToJump;

    TargetInformationGiver targetInfo;

    ElevationSuppliersFinder elevationSuppliersFinder;

    const float MAX_RESEARCH_AREA = 13f;
    const float STOP_LOOKING_FOR_SUPPLIERS_AFTER_FAILURE_FOR = 0.5f;

    #region INIT

    public MoveVerticallyToTargetAI() {
        targetInfo = new TargetInformationGiver(this);

        canUseElevationSuppliers = true;
        tooLowDistance = 3f;
    }

    public override void OnEnter() {
        base.OnEnter();

        InitProvider(ref collisionInfo);
        InitProvider(ref trajectoryInfo);

        InitAction(ref kappaToMove, false);
        InitAction(ref kappaToJump);

        if (_transform == null) { _transform = brainTransform; }
        // A zero cooldown lets the first search happen on the first step.
        supplierLookForCooldown = 0;

        if (elevationSuppliersFinder == null) { elevationSuppliersFinder = new ElevationSuppliersFinder(brain); }
    }

    #endregion

    public override void FixedUpdateMasta(float fdt) {
        base.FixedUpdateMasta(fdt);

        supplierLookForCooldown -= fdt;

        HandleVerticality();
    }

    #region TOO LOW OR TOO HIGH

    void HandleVerticality() {
        // Dropping through takes priority, and the early return prevents a jump on the same step.
        if (ShouldTryToGetThrough()) {
            kappaToMove?.GetThroughPlatform();
            return;
        }

        if (targetInfo.IsTooHigh() && CanLookForSupplier()) {
            // With suppliers disabled, the else branch still sets the cooldown, so jumps happen at
            // most once every 0.5 s.
            IOisterElevationSupplier availableSupplier = canUseElevationSuppliers ? LookForAvailableSupplier() : null;
            if (availableSupplier != null) {
                GoTo(availableSupplier);
            } else {
                StopLookingForSupplierFor(STOP_LOOKING_FOR_SUPPLIERS_AFTER_FAILURE_FOR);
                kappaToJump?.TryJump();
            }
        }
    }

    bool ShouldTryToGetThrough() {
        // && binds tighter than ||, so the test is: grounded and either (target under and
        // trajectory going up) or (target too low and the horizontal check with 20 passes).
        return
            collisionInfo.IsGrounded()
            && (targetInfo.IsUnder() && trajectoryInfo.GoingUp()
                || (TargetIsTooLow() && targetInfo.IsHorizontallyAt(20f)));
    }
    bool TargetIsTooLow() {
        return targetInfo.IsUnder() && !targetInfo.IsVerticallyAt(tooLowDistance);
    }

    bool CanLookForSupplier() {
        return supplierLookForCooldown <= 0f;
    }
    /// <summary>
    /// Three searches of decreasing strictness: first a supplier that goes high enough, then any
    /// supplier, then an unfiltered one; the first non-null result wins.
    /// </summary>
    IOisterElevationSupplier LookForAvailableSupplier() {
        IOisterElevationSupplier supplier = elevationSuppliersFinder.LookForNearestSupplierThatGoesHighEnough(MAX_RESEARCH_AREA, target.position);
        if (supplier == null) {
            supplier = elevationSuppliersFinder.LookForNearestSupplier(MAX_RESEARCH_AREA, target.position);
        }
        if (supplier == null) {
            supplier = elevationSuppliersFinder.LookForNearestUnfilteredSupplier(MAX_RESEARCH_AREA, target.position);
        }
        return supplier;
    }
    void GoTo(IOisterElevationSupplier supplier) {
        // Reuses the controller's own instance of that state and configures it fully before
        // switching to it.
        var state = this.GetControllerStateOfType<MastaGoToElevationSupplierToFollowTargetAI>();
        state.SetDestination(supplier.transform);
        state.target = target;
        state.supplierToGoTo = supplier;
        SetControllerState(state);
    }
    void StopLookingForSupplierFor(float duration) {
        supplierLookForCooldown = duration;
    }

    #endregion

}
