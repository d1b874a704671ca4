/*
 * Turns the west pad button into an air dive. When the dive capacity reports that a dive is
 * possible from the air, the controller switches to the fluid-depths state and the press counts as
 * handled.
 */
using UnityEngine;

public class DiveInput : MachinaState
{
    private KappaCollisionInfo collisionInfo;
    private KappaToDive kappaToDive;

    public override void OnEnter()
    {
        base.OnEnter();

        InitProvider(ref collisionInfo);
        InitAction(ref kappaToDive, false);
    }

    public override bool OnButtonDown(InputButtons buttonType)
    {
        if (base.OnButtonDown(buttonType))
        {
            return true;
        }

        bool pressDive = buttonType == InputButtons.PAD_WEST;
        if (pressDive && OnDiveButtonDown())
        {
            return true;
        }
        return false;
    }

    private bool OnDiveButtonDown()
    {
        // Without the dive capacity, the press is left unhandled for other states.
        if (kappaToDive == null)
        {
            return false;
        }

        if (kappaToDive.CanDiveFromTheAir())
        {
            SetControllerState<MastaInTheFluidDepthsInput>();
            return true;
        }

        return false;
    }
}
