/*
 * A physics strategy that buffers velocity requests and impulses and applies them together in
 * FixedUpdate. Vertical velocity goes to the Rigidbody2D scaled by timeScale. Horizontal velocity
 * is produced by a drag handler that takes injected speeds and impulses. After each fixed update
 * all buffers and multipliers reset, so each request lasts one step.
 */
using UnityEngine;
using System.Collections.Generic;

public class SemiSimulatedPhysicsStrategy : PhysicsStrategy
{
    private Vector2 currentVelocity;
    /// <summary>
    /// A per-axis multiplier for the next applied velocity only; ResetValues sets it back to (1,1).
    /// </summary>
    public Vector2 currentVelocityFactor;
    private bool horizontalVelocityChanged;
    private bool verticalVelocityChanged;
    private List<Vector2> currentImpulses;
    private DragHandler horizontalDragHandler;
    private float dragFactor;

    public SemiSimulatedPhysicsStrategy(Rigidbody2D rigidbody): base(rigidbody)
    {
        currentImpulses = new List<Vector2>();
        currentVelocityFactor = Vector2.one;
        horizontalDragHandler = new DragHandler();
        dragFactor = rigidbody.mass / 5f;
    }

    public override void Initialize()
    {
        base.Initialize();
        // Turns the body's current x velocity into momentum (velocity times mass), so the drag
        // handler starts from it; Apply divides by mass again.
        AddImpulse(Vector2.right * rigidbody.linearVelocity.x * rigidbody.mass);
    }

    public override void Dispose()
    {
        base.Dispose();
        ResetValues();
        horizontalDragHandler.Reset();
    }

    public override void SetTimeScale(float value, float variationRate)
    {
        base.SetTimeScale(value, variationRate);
        horizontalDragHandler.SetTimeScale(value, value);
    }

    public override void SetHorizontalVelocity(float horizontalVelocity)
    {
        currentVelocity.x = horizontalVelocity;
        horizontalVelocityChanged = true;
    }

    public override void MultiplyHorizontalVelocityBy(float factor)
    {
        currentVelocityFactor.x = factor;
    }

    public override void SetVerticalVelocity(float verticalVelocity)
    {
        currentVelocity.y = verticalVelocity;
        verticalVelocityChanged = true;
    }

    public override void MultiplyVerticalVelocityBy(float factor)
    {
        currentVelocityFactor.y = factor;
    }

    public override void AddImpulse(Vector2 impulse)
    {
        currentImpulses.Add(impulse);
    }

    public override void AddVelocity(Vector2 velocity)
    {
        currentVelocity.y += velocity.y;
        verticalVelocityChanged = true;
        // The vertical part adds directly, while the horizontal part becomes momentum and decays
        // through the drag handler like an impulse.
        currentImpulses.Add(Vector2.right * velocity.x * rigidbody.mass);
    }

    public override void AddForce(Vector2 force)
    {
        rigidbody.AddForce(force * squaredTimeScale, ForceMode2D.Force);
    }

    public override void FixedUpdate(float fdt)
    {
        horizontalDragHandler.FixedUpdate(fdt);
        // Velocity runs first, so vertical impulses add on top of any vertical velocity set this
        // step, while horizontal impulses only appear in the x read on the next step.
        Apply(currentVelocity);
        Apply(currentImpulses);
        ResetValues();
    }

    private void Apply(Vector2 velocity)
    {
        if (rigidbody.bodyType == RigidbodyType2D.Static)
        {
            return;
        }

        var rbVelocity = rigidbody.linearVelocity;
        // The x velocity always comes from the drag handler, and a set horizontal velocity is
        // injected after this read, so it shows from the next step.
        rbVelocity.x = horizontalDragHandler.ComputeVelocity();
        if (horizontalVelocityChanged)
        {
            horizontalDragHandler.Inject(velocity.x);
        }

        if (verticalVelocityChanged)
        {
            rbVelocity.y = velocity.y * timeScale;
        }

        // The multipliers scale the whole result, including the drag-derived x: a factor of
        // (0.5,1) halves horizontal speed for this step only.
        rbVelocity *= currentVelocityFactor;
        rigidbody.linearVelocity = rbVelocity;
    }

    private void Apply(List<Vector2> impulses)
    {
        if (rigidbody.bodyType == RigidbodyType2D.Static)
        {
            return;
        }

        foreach (var impulse in impulses)
        {
            rigidbody.AddForce(Vector2.up * (impulse.y * timeScale), ForceMode2D.Impulse);
            // Converted back to a velocity change by dividing by mass: a 10-unit impulse on a 2 kg
            // body adds 5.
            horizontalDragHandler.AddImpulse(impulse.x / rigidbody.mass, dragFactor);
        }
    }

    private void ResetValues()
    {
        currentVelocity = Vector2.zero;
        currentVelocityFactor = Vector2.one;
        horizontalVelocityChanged = verticalVelocityChanged = false;
        currentImpulses.Clear();
    }
    
}
