/*
 * Sends the west pad button to the work capacity. The press counts as handled only when GetToWork
 * reports success, so a failed attempt leaves it for other states.
 */
using UnityEngine.InputSystem;

public class JobInput : MachinaState
{
    private KappaCollisionInfo collisionInfo;
    private KappaToWork kappaToWork;

    public override void OnEnter()
    {
        base.OnEnter();

        InitProvider(ref collisionInfo);
        InitAction(ref kappaToWork);
    }

    public override bool OnButtonDown(InputButtons buttonType)
    {
        if (base.OnButtonDown(buttonType))
        {
            return true;
        }

        // Without the work capacity, no button is consumed.
        if (kappaToWork == null)
        {
            return false;
        }

        bool isDigButtonDown = buttonType == InputButtons.PAD_WEST;
        if (isDigButtonDown)
        {
            return DefaultHandle();
        }

        return false;
    }

    private bool DefaultHandle()
    {
        return kappaToWork.GetToWork();
    }
}
