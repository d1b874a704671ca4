/*
 * Raises landing from the fixed update once the entity touches ground after a jump. It first waits
 * for the entity to leave the ground. If that has not happened within half a second of entering,
 * the ground check runs anyway, so a jump that never lifted off still ends.
 */
using UnityEngine;

public class CheckLanding : MachinaState
{
    public event System.Action landing;

    private KappaCollisionInfo collisionInfo;

    private bool jumpBegan;
    private float enteredFor;

    public override void OnEnter()
    {
        base.OnEnter();

        InitProvider(ref collisionInfo);

        jumpBegan = false;
        enteredFor = 0;
    }

    public override void UpdateMasta(float dt)
    {
        base.UpdateMasta(dt);
        enteredFor += dt;
    }

    public override void FixedUpdateMasta(float fdt)
    {
        base.FixedUpdateMasta(fdt);

        SwitchStateWhenGrounded();
    }

    private void SwitchStateWhenGrounded()
    {
        // Skips while still waiting for lift-off, unless more than 0.5 s have passed since entry.
        if (DeactivateStateSwitchUntilJumpBegins() && !IsGroundedForTooLong())
        {
            return;
        }

        bool isGrounded = collisionInfo.IsGrounded();
        if (isGrounded)
        {
            landing?.Invoke();
        }
    }

    private bool DeactivateStateSwitchUntilJumpBegins()
    {
        if (jumpBegan)
        {
            return false;
        }

        jumpBegan = HasLeftGround();
        return !jumpBegan;
    }

    private bool HasLeftGround()
    {
        return !collisionInfo.IsGrounded();
    }

    private bool IsGroundedForTooLong()
    {
        return enteredFor > .5f;
    }
}
