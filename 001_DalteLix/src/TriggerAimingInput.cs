/// <summary>
/// Enters aiming when PAD_WEST is held for 0.2 seconds while a throw is possible. A press only arms
/// pressTime, and UpdateMasta adds each frame's dt to it. Reaching 0.2 stops movement, if a move
/// action exists, and switches to MastaAimingInput; releasing earlier cancels. This class returns
/// false for presses and releases, so only the base class can report them as handled.
/// </summary>
public class TriggerAimingInput : MachinaState
{
    KappaToMove kappaToMove;
    KappaToThrow kappaToThrow;

    bool buttonPressed = false;
    float pressTime = 0.0f;

    public override void OnEnter()
    {
        base.OnEnter();
        InitAction(ref kappaToMove);
        InitAction(ref kappaToThrow);
        buttonPressed = false;
    }

    public override bool OnButtonDown(InputButtons buttonType)
    {
        if (base.OnButtonDown(buttonType))
            return true;

        if (kappaToThrow == null)
            return false;


        if (buttonType == InputButtons.PAD_WEST)
        {
            if (!kappaToThrow.CanThrow())
                return false;

            buttonPressed = true;
            pressTime = 0.0f;
        }

        return false;
    }

    public override bool OnButtonUp(InputButtons buttonType)
    {
        if (base.OnButtonUp(buttonType))
            return true;

        if (buttonType == InputButtons.PAD_WEST)
        {
            buttonPressed = false;
        }
        return false;
    }

    public override void UpdateMasta(float dt)
    {
        base.UpdateMasta(dt);

        if (buttonPressed)
        {
            pressTime += dt;

            if (pressTime >= 0.2f) 
            {
                kappaToMove?.Stop();
                SetControllerState<MastaAimingInput>();
            }
        }
    }
}
