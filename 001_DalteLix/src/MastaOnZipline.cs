/*
 * Attaches to the zipline on entry and detaches when the east pad button is pressed, consuming
 * that press. It does not change state itself.
 */
using UnityEngine.InputSystem;

public class MastaOnZipline : MachinaState
{
    KappaToUseZipline kZip;

    public override void OnEnter() {
        base.OnEnter();
        InitAction(ref kZip);
        kZip?.attach();
    }

    public override bool OnButtonDown(InputButtons buttonType)
    {
        if (base.OnButtonDown(buttonType))
        {
            return true;
        }

        if (buttonType == InputButtons.PAD_EAST) {
            // Leave Zipline
            kZip?.detach();
            return true;
        }

        return false;
    }

}
