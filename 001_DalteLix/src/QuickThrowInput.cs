/*
 * Throws with PAD_WEST. In the air, a press throws at once; otherwise the throw waits for the
 * release. OnEnter fetches the providers and the throw action, and it clears buttonPressed so a
 * press made before entering cannot trigger a throw on release.
 */
using UnityEngine;

public class QuickThrowInput : MachinaState {

    KappaCollisionInfo collisionInfo;
    KappaVisualInfo visualInfo;
    KappaToThrow kappaToThrow;
    bool buttonPressed;
    
    public override void OnEnter()
    {
        base.OnEnter();
        InitProvider(ref collisionInfo);
        InitProvider(ref visualInfo);
        InitAction(ref kappaToThrow);
        buttonPressed = false;
    }

    public override bool OnButtonDown(InputButtons buttonType)
    {
        if (base.OnButtonDown(buttonType))
            return true;

        if (buttonType == InputButtons.PAD_WEST)
        {
            if (!collisionInfo.IsGrounded() && CanThrow())
            {
                Throw();
                return true;
            }
            else
            {
                // Returns false so the press is reported as unhandled.
                buttonPressed = true;
                return false;
            }
        }
        return false;
    }

    public override bool OnButtonUp(InputButtons buttonType)
    {
        if (base.OnButtonUp(buttonType))
            return true;

        if (buttonType == InputButtons.PAD_WEST)
        {
            if (buttonPressed && CanThrow())
                Throw();

            buttonPressed = false;
        }
        return false;
    }

    bool CanThrow()
    {
        return kappaToThrow?.CanThrow() ?? false;
    }

    void Throw()
    {
        // The joystick direction is used when tilted; otherwise the throw goes horizontally, so a
        // facing value of -1 gives (-1, 0).
        if (joyLeftValue != Vector2.zero)
            kappaToThrow.Throw(joyLeftValue);
        else
            kappaToThrow.Throw(Vector2.right * visualInfo.GetFacingDirection());
    }
}
