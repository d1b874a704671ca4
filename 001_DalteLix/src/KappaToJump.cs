/*
 * Handles jumping for a character. It counts jumps against a maximum taken from the length of the
 * balancing jump-force list, keeps a cooldown between jumps, and applies each jump's impulse
 * through the rigidbody proxy. Init subscribes OnLanding to the ground publisher, and OnLanding
 * resets the count and the cooldown. updateKappa ticks the cooldown down every frame. If the body
 * is still grounded 0.3 s after a jump, it forces a landing so the jump does not stay spent. The
 * cooldown value also serves as a timer of the time since the last jump.
 */
using UnityEngine;

public class KappaToJump : KappaAction
{
    private KappaCollisionInfo collisionInfo;
    private KappaGroundEventPublisher groundEvents;
    private KappaRigidbody2DProxy rigidBody;

    private DataBasicMovement parameters;
    private int maxJumps;
    /// <summary>
    /// Gates CanJump and, clamped, picks which jump force is used next; only OnLanding, ForceJump,
    /// ResetJumpCount and ResetAll set it back to 0.
    /// </summary>
    private int jumpCount;
    /// <summary>
    /// Set to parameters.jumpCooldown by each Jump and lowered by dt every update with no floor, so
    /// it keeps going negative while no jump happens.
    /// </summary>
    private float jumpCooldown;
    private float jumpStrengthFactor;
    /// <summary>
    /// Cleared by each Jump and set again once the body is first seen off the ground, or by the
    /// forced landing.
    /// </summary>
    private bool leftGround;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        collisionInfo = brain.GetConcreteCapacityOfType<KappaCollisionInfo>();
        groundEvents = brain.GetConcreteCapacityOfType<KappaGroundEventPublisher>();
        rigidBody = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();
        parameters = brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataBasicMovement>();
        jumpStrengthFactor = 1.0f;

        ResetMaxJumps();
        jumpCount = 0;
        groundEvents.onLanding += OnLanding;
    }

    public void SetMaxJumps(int max)
    {
        maxJumps = max;
    }

    public void ResetMaxJumps()
    {
        // By default there is one jump per configured force, so three forces allow a triple jump.
        maxJumps = parameters.JumpForcesLength();
    }

    public void DisableJumpUntilNextLanding()
    {
        // With the count equal to the max, CanJump stays false until a landing resets the count.
        jumpCount = maxJumps;
    }

    public void ResetJumpCount()
    {
        jumpCount = 0;
    }

    public void SetJumpStrengthFactor(float value)
    {
        jumpStrengthFactor = value;
    }

    public bool TryJump(float horizontalMotion = 0)
    {
        if (CanJump())
        {
            // Walking off a ledge without jumping counts the ground jump as spent. With maxJumps
            // 2, the count goes 0 → 1, Jump uses force[1], and the count ends at 2, leaving no
            // further air jump.
            if (IsFallingFromPlatform())
            {
                IncrementJumpCount();
            }

            Jump(horizontalMotion);

            return true;
        }

        return false;
    }

    private bool IsFallingFromPlatform()
    {
        return collisionInfo.IsFalling() && jumpCount == 0;
    }

    public bool CanJump()
    {
        return jumpCount < maxJumps && jumpCooldown <= 0.0f;
    }

    public void ForceJump(float horizontalMotion)
    {
        // Skips CanJump and the cooldown and always uses the first force.
        jumpCount = 0;
        Jump(horizontalMotion);
    }

    private void Jump(float horizontalMotion)
    {
        // Computed before IncrementJumpCount, so a count of 0 uses force index 0.
        var jumpImpulse = ComputeJumpImpulse(horizontalMotion, jumpCount);

        // Any earlier lock is cleared and vertical velocity is zeroed so the impulse acts from
        // rest whatever the current fall speed; the lock on direct vertical-velocity writes is
        // then set for 7 frames.
        rigidBody.ResetVerticalVelocityDirectAffectationPrevention();
        rigidBody.SetVerticalVelocity(0.0f);
        rigidBody.AddImpulse(jumpImpulse);
        rigidBody.PreventVerticalVelocityDirectAffectationFor(frameCount: 7);

        IncrementJumpCount();
        ResetCooldown();
        leftGround = false;
        TriggerJumpAppearance();

        dispatcher.Dispatch(GameplayEvents.JUMP);
    }

    private Vector2 ComputeJumpImpulse(float horizontalMotion, int jumpCount)
    {
        var horizontalDirection = GetJumpHorizontalDirectionFrom(horizontalMotion);
        var jumpImpulse = parameters.GetJumpForceAt(GetIdxFrom(jumpCount));
        // x becomes -1, 0 or +1 times the force, so zero input gives a straight vertical jump;
        // zero is checked separately because Mathf.Sign(0) returns 1.
        jumpImpulse.x *= horizontalDirection;
        jumpImpulse = jumpImpulse * jumpStrengthFactor;

        return jumpImpulse;
    }

    private float GetJumpHorizontalDirectionFrom(float horizontalMotion)
    {
        if (horizontalMotion == 0.0f)
            return 0.0f;
        else
            return Mathf.Sign(horizontalMotion);
    }

    private int GetIdxFrom(int jumpCount)
    {
        // Clamps to the last force, so jumps beyond the list length set through SetMaxJumps reuse
        // the final force.
        return Mathf.Min(jumpCount, parameters.JumpForcesLength() - 1);
    }

    private void IncrementJumpCount()
    {
        jumpCount++;
    }

    private void ResetCooldown()
    {
        jumpCooldown = parameters.jumpCooldown;
    }

    private void TriggerJumpAppearance()
    {
        Appearance?.SetTrigger("jump");
        Appearance?.SetBool("flying", true);
    }

    public void ForceLanding()
    {
        OnLanding();
    }
    
    private void OnLanding()
    {
        ResetAll();
        // While frozen the "flying" bool is left as it was.
        if (!isFreezed())
            Appearance?.SetBool("flying", false);
    }

    private void ResetAll()
    {
        jumpCount = 0;
        jumpCooldown = 0.0f;
        rigidBody.ResetVerticalVelocityDirectAffectationPrevention();
    }

    public override void updateKappa(float dt)
    {
        base.updateKappa(dt);
        UpdateCooldown(dt);
        ForceLandingIfNotAbleToLiftOff();
    }

    private void UpdateCooldown(float dt)
    {
        jumpCooldown -= dt;
    }

    private void ForceLandingIfNotAbleToLiftOff()
    {
        if (!leftGround)
        {
            if (!collisionInfo.IsGrounded())
            {
                leftGround = true;
            }
            else if (IsGroundedForTooLong())
            {
                leftGround = true;
                ForceLanding();
            }
        }
    }

    private bool IsGroundedForTooLong()
    {
        return LastJumpTime() > .3f;
    }

    private float LastJumpTime()
    {
        // Seconds since the last Jump, because the cooldown starts at parameters.jumpCooldown and
        // loses dt on every update.
        return parameters.jumpCooldown - jumpCooldown;
    }
}
