/*
 * Base class for the ways a Rigidbody2D's motion is driven, holding the body, the current time
 * scale and its square for subclasses. KappaRigidbody2DProxy calls Initialize and Dispose when a
 * strategy becomes or stops being active, and calls FixedUpdate once per physics step. All three
 * do nothing unless a subclass overrides them.
 */
using UnityEngine;

public abstract class PhysicsStrategy
{
    protected PhysicsStrategy(Rigidbody2D rigidbody) {
        this.rigidbody = rigidbody;
        this.timeScale = 1;
        this.squaredTimeScale = 1;
    }

    public virtual void Initialize() { }

    public virtual void Dispose() { }

    public virtual void SetTimeScale(float value, float variationRate) {
        timeScale = value;
        squaredTimeScale = Mathf.Pow(value, 2);

        // The body's current linear and angular velocities are multiplied by the rate passed in,
        // so motion already in progress matches the new time scale. Static bodies are left
        // untouched.
        if (this.rigidbody.bodyType != RigidbodyType2D.Static) {
            this.rigidbody.linearVelocity *= variationRate;
            this.rigidbody.angularVelocity *= variationRate;
        }
    }

    public virtual void FixedUpdate(float fdt) { }

    public abstract void SetHorizontalVelocity(float horizontalVelocity);
    public abstract void MultiplyHorizontalVelocityBy(float factor);
    public abstract void SetVerticalVelocity(float verticalVelocity);
    public abstract void MultiplyVerticalVelocityBy(float factor);
    public abstract void AddImpulse(Vector2 impulse);
    public abstract void AddVelocity(Vector2 velocity);
    public abstract void AddForce(Vector2 force);

    protected Rigidbody2D rigidbody { get; private set; }
    protected float timeScale { get; private set; }
    protected float squaredTimeScale { get; private set; }
}
