/*
 * Holds the entity while it waits to be carried. Pressing the east pad button switches to the
 * dummy AI state. Exiting, through that press or any other switch, calls BeDropped on the carry
 * capacity.
 */
using UnityEngine.InputSystem;

public class MastaWaitingToBeCarried : MachinaState
{
    private KappaToBeCarried kappaToBeCarried;

    public override void OnEnter() {
        base.OnEnter();

        InitAction(ref kappaToBeCarried);
    }

    public override void OnExit() {
        base.OnExit();
        kappaToBeCarried?.BeDropped();
    }

    public override bool OnButtonDown(InputButtons buttonType)
    {
        if (base.OnButtonDown(buttonType))
        {
            return true;
        }

        bool dropItem = buttonType == InputButtons.PAD_EAST;
        if (dropItem)
        {
            SetControllerState<MastaDummyAI>();
            return true;
        }
        return false;
    }
}
