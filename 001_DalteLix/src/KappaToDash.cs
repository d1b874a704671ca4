/*
 * Dashes the creature toward a point given relative to a target transform, then hands control back
 * to physics. DashTowards, refused during the 0.3 s cooldown, starts a coroutine that stops and
 * freezes the body, turns it toward the point, triggers the animation and after 0.2 s starts a
 * position animation lasting distance over dash velocity. While dashing, each fixed update turns
 * the body along its frame-to-frame movement until it is within 1.5 units of the destination, then
 * stops and calls the callback. Stopping, on arrival or through Stop, restores rotation and body,
 * re-adds the last movement as velocity and starts the cooldown.
 */
using System.Collections;
using UnityEngine;

public class KappaToDash : KappaAction
{
    KappaRigidbody2DProxy rigidBody;
    KappaAnimationProxy posAnimation;
    KappaTransformProxy brainTransform;

    DataBasicMovement parameters;

    Transform target;
    Vector2 relativePos;

    System.Action atDestination;

    bool dashing;

    float lastDashTime;

    const float DASH_COOLDOWN = 0.3f;

    Vector3 lastFramePosition;

    Coroutine preparationCoroutine;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        rigidBody = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();
        posAnimation = brain.GetConcreteCapacityOfType<KappaAnimationProxy>();
        brainTransform = brain.GetConcreteCapacityOfType<KappaTransformProxy>();
        parameters = brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataBasicMovement>();
    }

    public void DashTowards(Transform target, Vector2 relativePos, System.Action atDestination) {
        if (!CanDash()) {
            return ;
        }
        // Set before the coroutine's delay, so fixed updates already run the arrival test and
        // orientation during the 0.2 s preparation.
        dashing = true;
        this.target = target;
        this.relativePos = relativePos;
        this.atDestination = atDestination;
        preparationCoroutine = StartCoroutine(PrepareAndDashTowardsCoroutine(target, relativePos));
    }

    public bool CanDash() => Time.time - lastDashTime >= DASH_COOLDOWN;

    private IEnumerator PrepareAndDashTowardsCoroutine(Transform target, Vector2 relativePos) {
        rigidBody.SetVelocity(Vector2.zero);
        rigidBody.SetBodyTypeActive(false);
        OrientateTo(GetTargetPosition(target, relativePos));
        TriggerDashAnimation();
        yield return new WaitForSeconds(0.2f);
        PositionAnimationParameters animationParameters = new PositionAnimationParameters(target, relativePos, ComputeDashDuration(target, relativePos), parameters.dashCurve);
        posAnimation.AnimatePosition(animationParameters);
        lastFramePosition = brain.transform.position;
    }

    /// <summary>
    /// relativePos is applied in the target's local axes: with the target at the origin rotated 90
    /// degrees, (1,0) maps to (0,1).
    /// </summary>
    private Vector2 GetTargetPosition(Transform target, Vector2 relativePos) => target.position + target.right * relativePos.x + target.up * relativePos.y;

    private void OrientateTo(Vector3 target) {
        var remappedDir = ((Vector3)target - brain.transform.position).normalized;
        // The angle is measured from up, so the body's up side points at the target, positive
        // meaning counter-clockwise.
        var angle = Vector2.SignedAngle(Vector2.up, remappedDir);
        brainTransform.SetRotation(angle, true);
    }

    private void TriggerDashAnimation() {
        Appearance?.SetTrigger("dash");
    }

    private float ComputeDashDuration(Transform target, Vector2 relativePos) {
        var distanceFromTarget = Vector2.Distance(target.position + target.right * relativePos.x + target.up * relativePos.y, brain.position);
        return distanceFromTarget / parameters.dashVelocity;
    }

    public void Stop() {
        if (dashing) {
            StopCoroutine(preparationCoroutine);
            OnDashStop();
            dashing = false;
        }
    }

    public override void updateFixedKappa(float fdt)
    {
        if (dashing && AtDestination()) {
            dashing = false;
            OnDashStop();
            atDestination?.Invoke();
            return ;
        }
        if (dashing) {
            OrientateToMovementDirection();
        }
    }

    /// <summary>
    /// Here relativePos is added in world axes, without the target's rotation.
    /// </summary>
    private bool AtDestination() => Vector2.Distance((Vector2)target.position + relativePos, brain.transform.position) <= 1.5f;

    public float DistanceFromDestination() => Vector2.Distance((Vector2)target.position + relativePos, brain.transform.position);

    private void OnDashStop() {
        posAnimation.Stop();
        brainTransform.SetRotation(0, true);
        ResetRigidbody();
        // Velocity is the displacement over the last fixed step, not divided by the step time.
        rigidBody.AddVelocity(GetCurrentVelocity());
        lastDashTime = Time.time;
    }

    private Vector2 GetCurrentVelocity() => brain.transform.position - lastFramePosition;

    private void ResetRigidbody() {
        rigidBody.SetBodyTypeActive(true);
    }

    private void OrientateToMovementDirection() {
        var remappedDir = (brain.transform.position - lastFramePosition).normalized;
        var angle = Vector2.SignedAngle(Vector2.up, remappedDir) * RotationFactor();
        brainTransform.SetRotation(angle, true);
        lastFramePosition = brain.transform.position;
    }

    /// <summary>
    /// Rotation fades as the animation advances: at progress 0.25 only 75% of the movement angle is
    /// applied, and none at the end.
    /// </summary>
    private float RotationFactor() => 1 - posAnimation.Progress();
}
