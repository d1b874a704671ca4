/*
 * Applies velocity, impulse and force requests straight to the Rigidbody2D. Set speeds and
 * impulses are scaled by the time scale, and forces by its square.
 */
using UnityEngine;

public class NativeUnityPhysicsStrategy : PhysicsStrategy {

    public NativeUnityPhysicsStrategy(Rigidbody2D rigidbody) : base(rigidbody) { }

    public override void SetHorizontalVelocity(float horizontalVelocity) {
        // At time scale 0.5, a requested 4 becomes 2, and the vertical component is kept.
        rigidbody.linearVelocity = new Vector2(horizontalVelocity * this.timeScale, rigidbody.linearVelocity.y);
    }

    public override void MultiplyHorizontalVelocityBy(float factor) {
        // Multiplying scales the current velocity as it stands, so no time-scale factor is applied
        // here.
        rigidbody.linearVelocity *= new Vector2(factor, 1);
    }

    public override void SetVerticalVelocity(float verticalVelocity) {
        rigidbody.linearVelocity = new Vector2(rigidbody.linearVelocity.x, verticalVelocity * this.timeScale);
    }

    public override void MultiplyVerticalVelocityBy(float factor) {
        rigidbody.linearVelocity *= new Vector2(1, factor);
    }

    public override void AddImpulse(Vector2 impulse) {
        rigidbody.AddForce(impulse * this.timeScale, ForceMode2D.Impulse);
    }

    public override void AddVelocity(Vector2 velocity) {
        rigidbody.linearVelocity += velocity;
    }

    public override void AddForce(Vector2 force) {
        rigidbody.AddForce(force * this.squaredTimeScale, ForceMode2D.Force);
    }

}
