/*
 * Answers position questions between a reference transform and a target: above or under, left or
 * right, distances, and whether the target moved since the last check. It works either with an
 * IMastaTargeter, read again on every call so later changes apply, or with transforms passed
 * directly. Signed distances are reference minus target, so a positive value means the reference
 * is above or to the right.
 */
using UnityEngine;

public class TargetInformationGiver {
    private const float TARGET_TOO_LOW_DISTANCE = 4f;
    private const float TARGET_TOO_HIGH_DISTANCE = 3f;
    private const float TARGET_NEAR_ENOUGH_HORIZONTAL_DISTANCE = 3f;
    private const float TARGET_NEAR_ENOUGH_VERTICAL_DISTANCE = 2f;

    /// <summary>
    /// When a targeter is set, its transform and target come first; the direct fields are used only
    /// when the targeter or its value is null.
    /// </summary>
    private IMastaTargeter targeter;
    private Transform transform;
    private Transform target;
    /// <summary>
    /// These start at 0, so the first check reports movement unless the target sits at 0 on that
    /// axis.
    /// </summary>
    private float previousHorizontalPos;
    private float previousVerticalPos;

    public TargetInformationGiver(IMastaTargeter targeter) {
        this.targeter = targeter;
    }

    public TargetInformationGiver(Transform transform, Transform target = null) {
        this.transform = transform;
        this.target = target;
    }

    public void SetTarget(Transform target) {
        this.target = target;
    }

    public bool HasHorizontallyMovedSinceLastCheck() {
        var targetTransform = (Vector2)GetTarget().position;
        // Exact float comparison, so any change counts. Each call also stores the new value, so a
        // second call with no movement in between returns false.
        var hasMoved = targetTransform.x != previousHorizontalPos;
        previousHorizontalPos = targetTransform.x;
        return hasMoved;
    }

    public bool HasVerticallyMovedSinceLastCheck() {
        var targetTransform = (Vector2)GetTarget().position;
        var hasMoved = targetTransform.y != previousVerticalPos;
        previousVerticalPos = targetTransform.y;
        return hasMoved;
    }

    /// <summary>
    /// Au moins 4 de distance verticale et la cible est au-dessous du cerveau
    /// </summary>
    /// <returns></returns>
    public bool IsTooLow() {
        // A target 5 below gives IsUnder and 5 ≥ 4, so true; a target 3.5 below gives false.
        return IsUnder() && VerticalDistanceFromRef() >= TARGET_TOO_LOW_DISTANCE;
    }

    /// <summary>
    /// Au moins 3 de distance verticale et la cible est au-dessus du cerveau
    /// </summary>
    /// <returns></returns>
    public bool IsTooHigh() {
        return IsAbove() && VerticalDistanceFromRef() >= TARGET_TOO_HIGH_DISTANCE;
    }

    public bool IsAbove() {
        // Equal heights count as neither above nor under; the same holds for left and right.
        return (GetTarget().position - GetTransform().position).y > 0f;
    }

    public bool IsUnder() {
        return (GetTarget().position - GetTransform().position).y < 0f;
    }

    public bool IsOnTheLeft() {
        return (GetTarget().position - GetTransform().position).x < 0f;
    }

    public bool IsOnTheRight() {
        return (GetTarget().position - GetTransform().position).x > 0f;
    }

    /// <summary>
    /// Moins de 3 d'écart horizontal avec la cible
    /// </summary>
    /// <returns></returns>
    public bool IsHorizontallyNear() {
        return IsHorizontallyAt(TARGET_NEAR_ENOUGH_HORIZONTAL_DISTANCE);
    }

    /// <summary>
    /// Moins de <paramref name="distance"/> d'écart horizontal avec la cible
    /// </summary>
    /// <returns></returns>
    public bool IsHorizontallyAt(float distance) {
        // The bound is inclusive, so a gap of exactly 3 counts as near.
        return HorizontalDistanceFromRef() <= distance;
    }

    /// <summary>
    /// Moins de 2 d'écart vertical avec la cible
    /// </summary>
    /// <returns></returns>
    public bool IsVerticallyNear() {
        return IsVerticallyAt(TARGET_NEAR_ENOUGH_VERTICAL_DISTANCE);
    }

    /// <summary>
    /// Moins de <paramref name="distance"/> d'écart vertical avec la cible
    /// </summary>
    /// <returns></returns>
    public bool IsVerticallyAt(float distance) {
        return VerticalDistanceFromRef() <= distance;
    }

    public float VerticalDistanceFromRef() {
        return Mathf.Abs(SignedVerticalDistanceFromRef());
    }

    public float SignedVerticalDistanceFromRef() {
        // Reference y 10 and target y 7 give 3, a positive value because the reference is above.
        return GetTransform().position.y - GetTarget().position.y;
    }

    public float HorizontalDistanceFromRef() {
        return Mathf.Abs(SignedHorizontalDistanceFromRef());
    }

    public float SignedHorizontalDistanceFromRef() {
        return GetTransform().position.x - GetTarget().position.x;
    }

    public bool IsAt(float distance) {
        return DistanceFromRef() <= distance;
    }

    public float DistanceFromRef() {
        // A 2D distance; the z components are dropped by the Vector2 conversion.
        return Vector2.Distance(GetTransform().position, GetTarget().position);
    }

    private Transform GetTransform() {
        return this.targeter?.transform ?? this.transform;
    }

    private Transform GetTarget() {
        return this.targeter?.target ?? this.target;
    }
}
