/*
 * Wraps a Rigidbody2D so game code can set velocities, forces, gravity, drag, friction and
 * collision layers through one object that keeps them consistent with a time scale. Velocity and
 * force calls go to the active PhysicsStrategy, while gravity, damping and speed limits are
 * applied here to the body directly. EarlyInit must run first to build the two strategies and
 * record the default gravity. Init then supplies the collision info that the layer and collider
 * methods read. Each fixed update runs the strategy, then clamps fall and horizontal speed, then
 * counts down the vertical-velocity lock.
 */
using UnityEngine;
using System.Collections.Generic;

public class KappaRigidbody2DProxy : KappaProxy, IKappaChronide, ISelectable, iTiniesFacebook, fwp.industries.facebook.IFacebook, iSurfaceCrawler
{
    public BrainCritterTiny getBrain()
    {
        // The as cast yields null when the brain is not a BrainCritterTiny.
        return this.brain as BrainCritterTiny;
    }
    public KappaRigidbody2DProxy getProxyRigid()
    {
        return this;
    }

    /// <summary>
    /// Maximum downward speed, already multiplied by the current time scale. A value of zero
    /// disables the clamp in LimitFallSpeed.
    /// </summary>
    float fallSpeedLimit = 25f;


    [SerializeField] private Rigidbody2D rigidBody2D;
    [SerializeField] private PhysicsMaterial2D frictionMaterial;
    [SerializeField] private PhysicsMaterial2D frictionlessMaterial;

    private KappaCollisionInfo collisionInfo;

    /// <summary>
    /// Gravity scale at time scale 1, captured in EarlyInit. Gravity changes are computed from this
    /// value rather than from the current one.
    /// </summary>
    private float defaultGravity;

    private float timeScale = 1;
    /// <summary>
    /// Damping, gravity and forces are scaled by the square of the time scale, while speeds are
    /// scaled linearly.
    /// </summary>
    private float squaredTimeScale = 1;

    private PhysicsStrategy strategy;

    public PhysicsStrategy SEMI_SIMULATED_PHYSICS_STRATEGY { get; private set; }
    public PhysicsStrategy NATIVE_UNITY_PHYSICS_STRATEGY { get; private set; }

    private float horizontalSpeedLimit;

    /// <summary>
    /// Remaining fixed steps during which SetVerticalVelocity is ignored. It keeps decreasing below
    /// zero, and any value at or below zero allows the call.
    /// </summary>
    private int verticalVelocityAffectationPreventionFrameCounter = 0;

    /// <summary>
    /// The four layers combine selection with ghost mode. The selection handlers and
    /// SetGhostModeActive pick among them to change one flag while keeping the other.
    /// </summary>
    private const int STANDARD_COLLISION_LAYER = 20;
    private const int GHOST_COLLISION_LAYER = 22;
    private const int SELECTED_COLLISION_LAYER = 21;
    private const int SELECTED_GHOST_COLLISION_LAYER = 23;
    private List<Collider2D> collidersToIgnore;

    public override void EarlyInit() {
        base.EarlyInit();
        this.defaultGravity = rigidBody2D.gravityScale;
        this.collidersToIgnore = new List<Collider2D>();
        this.SEMI_SIMULATED_PHYSICS_STRATEGY = new SemiSimulatedPhysicsStrategy(rigidBody2D);
        this.NATIVE_UNITY_PHYSICS_STRATEGY = new NativeUnityPhysicsStrategy(rigidBody2D);
        // This makes the semi-simulated strategy the default before any velocity call.
        SetStrategy(SEMI_SIMULATED_PHYSICS_STRATEGY);
    }

    protected override void validateSource(bool force = false) {
        base.validateSource(force);

        bool hasValidSource =
                this.rigidBody2D != null;
    }

    public override void Init(BrainBase brain) {
        base.Init(brain);

        this.collisionInfo = brain.GetConcreteCapacityOfType<KappaCollisionInfo>();
    }

    void ISelectable.onSelected() {
        this.SetCollisionLayer(IsGhostModeActive() ? SELECTED_GHOST_COLLISION_LAYER : SELECTED_COLLISION_LAYER);
    }

    void ISelectable.onUnselected() {
        this.SetCollisionLayer(IsGhostModeActive() ? GHOST_COLLISION_LAYER : STANDARD_COLLISION_LAYER);
    }

    bool ISelectable.IsSelectable() {
        return true;
    }

    public void SetStrategy(PhysicsStrategy strategy) {
        // Setting the same strategy again returns early, so it is not disposed and re-initialized.
        if (this.strategy == strategy) return;
        
        this.strategy?.Dispose();
        this.strategy = strategy;
        this.strategy?.Initialize();
        // A variation rate of 1 gives the new strategy the current time scale without rescaling
        // the body's existing velocity again.
        this.strategy?.SetTimeScale(this.timeScale, 1);
    }

    public void SetTimeScale(float value, float variationRate) {
        timeScale = value;
        squaredTimeScale = Mathf.Pow(value, 2);

        var squaredVariationRate = Mathf.Pow(variationRate, 2);
        // For example, a variationRate of 0.5 multiplies damping and gravity scale by 0.25 and the
        // fall limit by 0.5.
        rigidBody2D.linearDamping *= squaredVariationRate;
        rigidBody2D.gravityScale *= squaredVariationRate;
        fallSpeedLimit *= variationRate;

        strategy?.SetTimeScale(value, variationRate);
    }

    public Vector2 GetVelocity() {
        return rigidBody2D.linearVelocity;
    }

    public float GetMass() {
        return rigidBody2D.mass;
    }

    public float GetDrag() {
        return rigidBody2D.linearDamping;
    }

    public float GetDefaultGravityScale() {
        return this.defaultGravity;
    }

    public void SetVelocity(Vector2 velocity) {
        // Horizontal velocity is applied even when the vertical part is blocked by the frame
        // counter.
        SetHorizontalVelocity(velocity.x);
        SetVerticalVelocity(velocity.y);
    }

    public void SetHorizontalVelocity(float horizontalVelocity) {
        this.strategy?.SetHorizontalVelocity(horizontalVelocity);
    }

    public void MultiplyHorizontalVelocityBy(float factor) {
        this.strategy?.MultiplyHorizontalVelocityBy(factor);
    }

    public void SetVerticalVelocity(float verticalVelocity) {
        if (CanSetVerticalVelocity()) {
            this.strategy?.SetVerticalVelocity(verticalVelocity);
        }
    }

    private bool CanSetVerticalVelocity() {
        return this.verticalVelocityAffectationPreventionFrameCounter <= 0;
    }

    public void MultiplyVerticalVelocityBy(float factor) {
        this.strategy?.MultiplyVerticalVelocityBy(factor);
    }

    public void PreventVerticalVelocityDirectAffectationFor(int frameCount) {
        // Keeps the larger of the current and requested lock, so a shorter request never shortens
        // an existing one. For example, a lock of 3 blocks SetVerticalVelocity until three fixed
        // updates have run.
        if (frameCount > this.verticalVelocityAffectationPreventionFrameCounter) {
            this.verticalVelocityAffectationPreventionFrameCounter = frameCount;
        }
    }

    public void ResetVerticalVelocityDirectAffectationPrevention() {
        this.verticalVelocityAffectationPreventionFrameCounter = 0;
    }

    public void SetFallSpeedLimit(float limit) {
        if (limit == 0) {
            // Zero selects the default limit of 25, so this method cannot turn the fall clamp off.
            limit = 25f;
        }
        // Limits are stored already multiplied by the current time scale because the clamps
        // compare them directly against body velocity.
        this.fallSpeedLimit = limit * this.timeScale;
    }

    public void SetHorizontalSpeedLimit(float limit) {
        this.horizontalSpeedLimit = limit * this.timeScale;
    }

    public void SetLinearDrag(float value) {
        this.rigidBody2D.linearDamping = value * this.squaredTimeScale;
    }

    public void AddImpulse(Vector2 impulse) {
        strategy?.AddImpulse(impulse);
    }

    public void AddVelocity(Vector2 velocity) {
        strategy?.AddVelocity(velocity);
    }

    public void AddForce(Vector2 force) {
        strategy?.AddForce(force);
    }

    public void SetBodyTypeActive(bool dynamic) {
        this.rigidBody2D.bodyType = dynamic ? RigidbodyType2D.Dynamic : RigidbodyType2D.Kinematic;
    }

    public void SetStatic()
    {
        this.rigidBody2D.bodyType = RigidbodyType2D.Static;
    }
    public void SetGravityActive(bool value) {
        // Re-enabling restores the default gravity adjusted to the current time scale, not any
        // value set earlier by ScaleGravityBy.
        this.rigidBody2D.gravityScale = value ? this.defaultGravity * this.squaredTimeScale : 0;
    }

    public void ScaleGravityBy(float factor) {
        // The factor applies to the default gravity, not the current one, so repeated calls do not
        // compound. Calling with 0.5 twice still gives half gravity.
        this.rigidBody2D.gravityScale = this.defaultGravity * this.squaredTimeScale * factor;
    }

    public void SetFrictionActive(bool value) {
        this.rigidBody2D.sharedMaterial = value ? this.frictionMaterial : this.frictionlessMaterial;
    }

    public void DisableCollision() {
        SetGhostModeActive(false);
        // Ends on layer 7 whatever the selection or ghost state, after which IsGhostModeActive
        // reports false.
        SetCollisionLayer(7);
    }

    public void SetGhostModeActive(bool value) {
        if (value) {
            this.SetCollisionLayer(this.brain.isSelected() ? SELECTED_GHOST_COLLISION_LAYER : GHOST_COLLISION_LAYER);
        } else {
            this.SetCollisionLayer(this.brain.isSelected() ? SELECTED_COLLISION_LAYER : STANDARD_COLLISION_LAYER);
        }
    }

    public bool IsGhostModeActive() {
        return this.GetCollisionLayer() == SELECTED_GHOST_COLLISION_LAYER || this.GetCollisionLayer() == GHOST_COLLISION_LAYER;
    }

    public void SetCollisionLayer(int newLayer) {
        // Before Init assigns collisionInfo, layer changes are skipped.
        if (this.collisionInfo == null) {
            return;
        }
        var bodyCollider = this.collisionInfo.GetBodyCollider();
        bodyCollider.gameObject.layer = newLayer;
    }

    private int GetCollisionLayer() {
        var bodyCollider = this.collisionInfo.GetBodyCollider();
        return bodyCollider.gameObject.layer;
    }

    public void SetCollisionsActive(bool value) {
        var colliders = this.collisionInfo.GetAttachedColliders();
        foreach(var collider in colliders) {
            collider.enabled = value;
        }
    }

    public void IgnoreCollisionWith(IEnumerable<Collider2D> colliders) {
        foreach (var collider in colliders) {
            IgnoreCollisionWith(collider);
        }
    }

    public void IgnoreCollisionWith(Collider2D collider) {
        // Each collider is remembered so ClearIgnoredColliders can re-enable collision with it
        // later. The pairing uses only the colliders attached at this moment.
        this.collidersToIgnore.Add(collider);
        foreach (var selfCollider in this.collisionInfo.GetAttachedColliders()) {
            Physics2D.IgnoreCollision(selfCollider, collider);
        }
    }

    public bool IsCollisionIgnoredWith(Collider2D collider) {
        return this.collidersToIgnore.Contains(collider);
    }

    public void ClearIgnoredColliders() {
        var selfColliders = this.collisionInfo.GetAttachedColliders();
        foreach(var collider in this.collidersToIgnore) {
            // Colliders destroyed since they were ignored compare equal to null in Unity and are
            // skipped.
            if (collider == null) {
                continue;
            }
            foreach (var selfCollider in selfColliders) {
                Physics2D.IgnoreCollision(selfCollider, collider, false);
            }
        }
        this.collidersToIgnore.Clear();
    }

    public override void updateFixedKappa(float fixedDeltaTime) {
        base.updateFixedKappa(fixedDeltaTime);
        this.strategy?.FixedUpdate(fixedDeltaTime);
        // The clamps run after the strategy step so they bound whatever velocity the strategy
        // produced this step.
        LimitFallSpeed();
        LimitHorizontalSpeed();
        DecrementFrameCounter();
    }

    private void LimitFallSpeed() {
        if (fallSpeedLimit == 0) return;
        // Fall speed is left alone while the collision info reports physics as inactive. With no
        // collision info, the clamp still applies.
        if (this.collisionInfo != null && !this.collisionInfo.IsPhysicActive) {
            return;
        }

        // Only downward speed is capped. With a limit of 25, a y velocity of −30 becomes −25,
        // while +30 is kept.
        rigidBody2D.linearVelocity=
                new Vector2(rigidBody2D.linearVelocity.x, Mathf.Max(rigidBody2D.linearVelocity.y, -fallSpeedLimit));
    }

    private void LimitHorizontalSpeed() {
        if (this.horizontalSpeedLimit == 0) return;

        // Caps the magnitude and restores the sign. With a limit of 8, x = −12 becomes −8.
        var limitedVelocityX = Mathf.Min(Mathf.Abs(this.rigidBody2D.linearVelocity.x), this.horizontalSpeedLimit) * Mathf.Sign(this.rigidBody2D.linearVelocity.x);
        this.rigidBody2D.linearVelocity = new Vector2(limitedVelocityX, this.rigidBody2D.linearVelocity.y);
    }

    private void DecrementFrameCounter() {
        this.verticalVelocityAffectationPreventionFrameCounter--;
    }

    public override string stringify() {
        // Adds the body type and gravity scale to the base debug text.
        return base.stringify()
        + "\n bodytype?" + rigidBody2D.bodyType.ToString()
        + "\n gravity?" + rigidBody2D.gravityScale.ToString();
    }
}
