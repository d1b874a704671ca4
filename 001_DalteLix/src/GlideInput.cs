/*
 * Tracks whether the jump button (south pad) is held. Each frame it starts gliding when jump is
 * held while falling and gliding is still allowed, and stops gliding once jump is released. A hold
 * carried over from the previous state counts, so keeping jump pressed from a jump into a fall
 * starts a glide without a new press. Entering resets the glide's elapsed time, and exiting always
 * stops the glide.
 */
using UnityEngine.InputSystem;
using UnityEngine;

public class GlideInput : MachinaState
{
    private KappaCollisionInfo collisionInfo;
    private KappaToGlide kappaToGlide;

    private bool jumpButtonIsDown;

    public override void OnEnter()
    {
        base.OnEnter();

        InitProvider(ref collisionInfo);
        InitAction(ref kappaToGlide);

        jumpButtonIsDown = false;
        kappaToGlide?.ResetElaspedTime();
    }

    public override void OnExit()
    {
        base.OnExit();

        kappaToGlide?.StopToGlide();
    }

    public override void OnButtonDownFromPreviousState(InputButtons buttonType)
    {
        base.OnButtonDownFromPreviousState(buttonType);

        bool previousJumpButtonIsDown = buttonType == InputButtons.PAD_SOUTH;
        if (previousJumpButtonIsDown)
        {
            jumpButtonIsDown = true;
        }
    }

    public override bool OnButtonDown(InputButtons buttonType)
    {
        if (base.OnButtonDown(buttonType))
        {
            return true;
        }

        bool jumpButtonIsDownIsDown = buttonType == InputButtons.PAD_SOUTH;
        if (jumpButtonIsDownIsDown)
        {
            jumpButtonIsDown = true;
        }

        // Returning false leaves the press unconsumed, so other states can still react to the same
        // jump button.
        return false;
    }

    public override bool OnButtonUp(InputButtons buttonType)
    {
        if (base.OnButtonUp(buttonType))
        {
            return true;
        }

        bool jumpButtonIsUp = buttonType == InputButtons.PAD_SOUTH;
        if (jumpButtonIsUp)
        {
            jumpButtonIsDown = false;
        }

        return false;
    }

    public override void UpdateMasta(float dt)
    {
        base.UpdateMasta(dt);
        HandleGlide();
    }

    private void HandleGlide()
    {
        if (kappaToGlide == null)
        {
            return;
        }

        if (StartToGlideEvent())
        {
            kappaToGlide.StartToGlide();
        }

        if (StopToGlideEvent())
        {
            kappaToGlide.StopToGlide();
        }
    }

    private bool StartToGlideEvent()
    {
        // The IsGliding check keeps StartToGlide from being called again on every frame the button
        // stays held.
        return jumpButtonIsDown && collisionInfo.IsFalling() && !kappaToGlide.IsGliding() && kappaToGlide.CanStillGlide();
    }

    private bool StopToGlideEvent()
    {
        return !jumpButtonIsDown && kappaToGlide.IsGliding();
    }
}
