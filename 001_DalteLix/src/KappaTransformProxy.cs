/*
 * Moves and rotates the brain's transform toward targets over fixed steps instead of snapping to
 * them. The Set methods only record a target and raise a flag, and updateFixedKappa then eases
 * each axis and the rotation independently. Each flag is cleared once its value is close enough.
 * Init must run first to bind the transform. Rotation turns around an offset given in the
 * transform's local right and up axes.
 */
using UnityEngine;

public class KappaTransformProxy : KappaProxy {

    private Transform targetTransform;
    private const float ROTATION_LERP_STRENGTH = 10f;

    private bool updateXPosition;
    private bool updateYPosition;
    private Vector2 targetPosition;
    private float xLerpStrength;
    private float yLerpStrength;

    private bool updateRotation;
    private Quaternion targetRotation;
    private Vector2 relativePivot;

    public override void Init(BrainBase brain) {
        base.Init(brain);
        targetTransform = brain.transform;
    }

    public Vector2 GetPosition() {
        return targetTransform.position;
    }

    public float GetRotation() {
        return targetTransform.eulerAngles.z;
    }

    /// <summary>
    /// True while any axis or the rotation still has an active ease.
    /// </summary>
    public bool Moving() {
        return updateXPosition || updateYPosition || updateRotation;
    }

    public void SetPosition(Vector2 pos, float xLerpStrength, float yLerpStrength) {
        SetXPosition(pos.x, xLerpStrength);
        SetYPosition(pos.y, yLerpStrength);
    }

    public void SetXPosition(float xPos, float xLerpStrength) {
        // Keeps the pending y target so x and y can be set separately; only the x flag is raised.
        targetPosition = new Vector2(xPos, targetPosition.y);
        this.xLerpStrength = xLerpStrength;
        updateXPosition = true;
    }

    public void SetYPosition(float yPos, float yLerpStrength) {
        targetPosition = new Vector2(targetPosition.x, yPos);
        this.yLerpStrength = yLerpStrength;
        updateYPosition = true;
    }

    public void StopPositionLerp() {
        updateXPosition = updateYPosition = false;
    }

    public void SetRotationRelativePivot(Vector2 pivot) {
        this.relativePivot = pivot;
    }

    public void SetRotation(float angle, bool withLerp = true) {
        // The angle is in degrees about the z axis.
        targetRotation = Quaternion.Euler(Vector3.forward * angle);
        
        if (withLerp) {
            updateRotation = true;
        } else {
            // Without lerp, the rotation is applied at once, still around the relative pivot.
            ApplyRotation(targetRotation);
        }
    }

    public void StopRotationLerp() {
        updateRotation = false;
    }

    public override void updateFixedKappa(float fdt) {
        base.updateFixedKappa(fdt);

        HandleXPosition(fdt);
        HandleYPosition(fdt);
        HandleRotation(fdt);
    }
    
    private void HandleXPosition(float fdt) {
        if (!updateXPosition) return;

        // Within 0.05 units the axis snaps to the target and stops, so the ease ends after a
        // finite number of steps.
        if (Mathf.Abs(targetTransform.position.x - targetPosition.x) <= 0.05f) {
            targetTransform.position = new Vector2(targetPosition.x, targetTransform.position.y);
            updateXPosition = false;
        } else {
            // Each step closes a fraction strength·fdt of the remaining gap, so strength 10 with
            // fdt 0.02 closes 20% per step. Mathf.Lerp clamps the fraction, so a product of 1 or
            // more arrives in one step.
            float x = Mathf.Lerp(targetTransform.position.x, targetPosition.x, xLerpStrength * fdt);
            targetTransform.position = new Vector2(x, targetTransform.position.y);
        }
    }

    private void HandleYPosition(float fdt) {
        if (!updateYPosition) return;

        if (Mathf.Abs(targetTransform.position.y - targetPosition.y) <= 0.05f) {
            targetTransform.position = new Vector2(targetTransform.position.x, targetPosition.y);
            updateYPosition = false;
        } else {
            // The same easing as the x axis, with its own strength, so the two axes can finish at
            // different steps.
            float y = Mathf.Lerp(targetTransform.position.y, targetPosition.y, yLerpStrength * fdt);
            targetTransform.position = new Vector2(targetTransform.position.x, y);
        }
    }

    private void HandleRotation(float fdt) {
        if (!updateRotation) return;

        if (Approximately(targetTransform.rotation, targetRotation, 0.0005f)) {
            targetTransform.rotation = targetRotation;
            updateRotation = false;
        } else {
            // Lerped steps go through ApplyRotation so each step keeps the relative pivot fixed.
            var lerpedRotation = Quaternion.Lerp(targetTransform.rotation, targetRotation, ROTATION_LERP_STRENGTH * fdt);
            ApplyRotation(lerpedRotation);
        }
    }

    private bool Approximately(Quaternion a, Quaternion b, float precision) {
        // this is better when quaternions are close together
        return Mathf.Abs(Quaternion.Dot(a, b)) >= 1 - precision;
    }

    private void ApplyRotation(Quaternion rotation) {
        // Shifts the position to the pivot along the old axes, rotates, then shifts back along the
        // new axes, so the pivot point stays fixed in world space.
        targetTransform.position += targetTransform.right * relativePivot.x + targetTransform.up * relativePivot.y;
        targetTransform.rotation = rotation;
        targetTransform.position -= targetTransform.right * relativePivot.x + targetTransform.up * relativePivot.y;
    }
}
