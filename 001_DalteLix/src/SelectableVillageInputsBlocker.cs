/*
 * Village-wide filter: only the north and east d-pad directions pass, and every other direction is
 * logged and returns true. BR returns true on both press and release, while other buttons pass.
 */
using UnityEngine;

public class SelectableVillageInputsBlocker : SelectableInputReactor
{
    public override bool onDPad(InputDPad evt, bool status)
    {
        switch (evt)
        {
            case InputDPad.DPAD_NORTH:
                return false;

            case InputDPad.DPAD_EAST:
                return false;

            default:
                Debug.LogWarning("dpad:" + evt + " is disabled in village");
                return true;
        }
    }

    public override bool onButton(InputButtons type, bool status)
    {
        switch (type)
        {
            case InputButtons.BR:
                Debug.LogWarning("BR:disabled");
                return true;

            default:
                break;
        }

        return false;
    }
}
