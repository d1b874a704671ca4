/*
 * Moves the brain freely, without collisions, so that its visual center follows a point offset
 * from the target in the target's local axes. Each fixed step estimates the target's speed from
 * its last recorded position. The brain moves only when farther than 3 units, at no less than
 * speed 2, multiplied by up to 3 as distance grows. OnExit switches free navigation off.
 */
using UnityEngine;

public class MastaFollowTargetUnderwaterAI : MachinaState {
    /// <summary>
    /// A squared distance, equal to 3 units.
    /// </summary>
    private const float SQR_DISTANCE_TO_REACH = 9;
    private KappaVisualInfo visualInfo;
    private KappaToNavigateFreely kappaToNavigateFreely;
    private Transform transform;
    private Vector2 lastTargetPos;

    public Transform target { get; set; }
    public Vector2 relativeToTargetPos { get; set; }

    public override void OnEnter() {
        base.OnEnter();
        this.InitProvider(ref this.visualInfo);
        this.InitAction(ref this.kappaToNavigateFreely);
        if (this.transform is null) this.transform = this.brainTransform;
        this.kappaToNavigateFreely?.ActivateFreeNavigationMode(true, KappaToNavigateFreely.CollisionMode.None);
        // Seeds the previous position so the first speed estimate starts from the target's real
        // position.
        this.lastTargetPos = this.GetTargetPosition();
    }

    public override void OnExit() {
        base.OnExit();
        this.kappaToNavigateFreely?.SetFreeNavigationModeActive(false);
    }

    public override void FixedUpdateMasta(float fdt) {
        base.FixedUpdateMasta(fdt);
        if (this.kappaToNavigateFreely == null) return;
        var posToReach = this.ComputePosToReach();
        var toMove = posToReach - (Vector2)this.transform.position;
        // The floor of 2 keeps the brain catching up when the target is still.
        var speed = Mathf.Max(this.ComputeSpeedOfTarget(fdt), 2);
        if (this.HasToMove(toMove)) {
            var speedFactorToApply = this.ComputeSpeedFactorToApply(toMove);
            var speedToApply = speed * speedFactorToApply;
            this.kappaToNavigateFreely.MoveInDirection(toMove.normalized, speedToApply);
        }
        // Recorded even when no move happens, so each speed estimate spans a single step.
        this.lastTargetPos = this.GetTargetPosition();
    }

    private Vector2 ComputePosToReach() {
        return this.GetTargetPosition() -
            (Vector2)(this.transform.right * this.visualInfo.center.x + this.transform.up * this.visualInfo.center.y);
    }

    private float ComputeSpeedOfTarget(float elapsedTime) {
        return Vector2.Distance(this.lastTargetPos, this.GetTargetPosition()) / elapsedTime;
    }

    private Vector2 GetTargetPosition() {
        return this.target.position + this.target.right * this.relativeToTargetPos.x + this.target.up * this.relativeToTargetPos.y;
    }

    private bool HasToMove(Vector2 toTarget) {
        return toTarget.sqrMagnitude > SQR_DISTANCE_TO_REACH;
    }

    private float ComputeSpeedFactorToApply(Vector2 toTarget) {
        // At 3 units (squared 9) the factor is 1, at squared 29 it is 2, and at 7 units (squared
        // 49) it is 3; InverseLerp clamps beyond those ends.
        return Mathf.Lerp(1, 3, Mathf.InverseLerp(SQR_DISTANCE_TO_REACH, 7 * 7, toTarget.sqrMagnitude));
    }
}
