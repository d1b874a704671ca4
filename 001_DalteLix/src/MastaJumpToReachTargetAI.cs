/*
 * Performs one jump, or two when doubleJump is set, then returns to the saved controller state on
 * landing. jumpCount tracks progress and is reset on each entry.
 */
using UnityEngine;

public class MastaJumpToReachTargetAI : MachinaState
{
    private KappaCollisionInfo collisionInfo;
    private KappaToJump kappaToJump;

    public Transform target { get; set; }

    public bool doubleJump { get; set; }

    private int jumpCount;

    public override void OnEnter()
    {
        base.OnEnter();

        this.InitProvider(ref collisionInfo);
        this.InitAction(ref kappaToJump);

        jumpCount = 0;

        // Jump calls TryJump without a null check, so the state is left at once when no jump
        // action exists.
        if (kappaToJump == null)
        {
            GoBackToSavedState();

            return;
        }
    }

    public override void UpdateMasta(float dt)
    {
        base.UpdateMasta(dt);

        if (TimeToJump())
        {
            Jump();
        }
        else if (TimeToDoubleJump())
        {
            Jump();
        }
        else if (HasLanded())
        {
            GoBackToSavedState();
        }
    }

    public bool TimeToJump()
    {
        return jumpCount == 0 && collisionInfo.IsGrounded();
    }
    public bool TimeToDoubleJump()
    {
        return doubleJump && jumpCount == 1 && collisionInfo.IsFalling();
    }

    private void Jump()
    {
        kappaToJump.TryJump(0);
        // Counts attempts: the counter increases even if TryJump does not actually jump.
        jumpCount++;
    }

    private bool HasLanded()
    {
        // Landing counts only after the expected number of jumps: 2 with doubleJump, otherwise 1.
        return jumpCount == (doubleJump ? 2 : 1) && collisionInfo.IsGrounded();
    }

    private void GoBackToSavedState()
    {
        GoBackToSavedControllerState();
    }
}
