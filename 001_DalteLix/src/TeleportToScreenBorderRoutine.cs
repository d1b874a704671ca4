/*
 * Brings the brain back near the view when it falls too far from its path. Each update, if the
 * path's last point is 35 or more units away, it picks a point just outside the main camera's
 * bounds. It teleports there only if that keeps the path end in the same direction, then clears
 * fluid submergence and restores the controller state saved at start. A null or empty path turns
 * the check off.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeleportToScreenBorderRoutine : MachinaMetaRoutine
{
    private Transform transform;

    // Constants.
    private const float TOO_FAR_DISTANCE = 35f;

    // ================================================

    public IReadOnlyList<Vector2> targetPath { get; set; }

    // ================================================

    public override void OnStart()
    {
        base.OnStart();
        if (transform is null)
            transform = brainTransform;
        SaveControllerCurrentState();
    }

    public override void UpdateRoutine(float dt)
    {
        base.UpdateRoutine(dt);

        if (IsTooFarAwayFromTarget())
        {
            var bounds = CameraExtensions.FrameToWorldBounds(Camera.main);
            var nextPos = GetPositionJustOutsideBounds(bounds);
            if (DoesPositionMakeSense(bounds, nextPos))
            {
                TeleportTo(nextPos);
                ForceExitFluid();
                GoBackToSavedControllerState();
            }
        }
    }

    private bool IsTooFarAwayFromTarget()
    {
        return targetPath != null && targetPath.Count > 0
            && Vector2.Distance(targetPath[targetPath.Count - 1], transform.position) >= TOO_FAR_DISTANCE;
    }

    private Vector2 GetPositionJustOutsideBounds(Bounds bounds)
    {
        // Bounds is a struct, so this growth stays local and DoesPositionMakeSense tests the
        // unexpanded box. Expand adds 4 to the size, moving each side out by 2. The first path
        // point outside is used if one exists, else the nearest point on the box.
        bounds.Expand(4.0f);

        Vector2 nextPos;
        if (bounds.TryGetFirstItemOutside(targetPath, out nextPos))
            return nextPos;

        Vector2 closest = bounds.ClosestPoint(transform.position);
        return closest;
    }

    private bool DoesPositionMakeSense(Bounds bounds, Vector2 pos)
    {
        Vector2 pathEndDelta = targetPath[targetPath.Count - 1] - pos;
        Vector2 pathEndPos = targetPath[targetPath.Count - 1] - (Vector2)transform.position;

        // If both points are outside the x span, it accepts when the path end lies on the same x
        // side from both. If either point is inside the y span, it accepts. Otherwise it compares
        // the y sides.
        if (!BoundsContains(bounds, pos) && !BoundsContains(bounds, transform.position))
            return Mathf.Sign(pathEndDelta.x) == Mathf.Sign(pathEndPos.x);
        else if (BoundsContains(bounds, pos, 1) || BoundsContains(bounds, transform.position, 1))
            return true;
        return Mathf.Sign(pathEndDelta.y) == Mathf.Sign(pathEndPos.y);
    }

    private bool BoundsContains(Bounds bounds, Vector2 pos, int axis = 0)
    {
        if (axis == 0)
            return bounds.min.x <= pos.x && bounds.max.x >= pos.x;
        return bounds.min.y <= pos.y && bounds.max.y >= pos.y;
    }

    private void TeleportTo(Vector2 pos)
    {
        transform.position = pos;
    }

    public void ForceExitFluid()
    {
        var submergenceInfo = brain.GetConcreteCapacityOfType<KappaSubmergenceInfo>();
        submergenceInfo?.Clear();
    }
}
