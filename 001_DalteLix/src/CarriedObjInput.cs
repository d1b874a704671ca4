using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Scheduled for deprecation
/// We no more have the gadget system allowing the use of items like sticks
/// </summary>
[System.Obsolete("no more gadgets")]
public class CarriedObjInput : MachinaState
{
    /// <summary>
    /// Time.time when a throw press began; null means no charge is in progress.
    /// </summary>
    private KappaToCarry kappaToCarry;
    private float? pressTimer = null;

    public override void OnEnter() {
        base.OnEnter();

        InitAction(ref kappaToCarry);
    }

    public override bool OnButtonDown(InputButtons buttonType)
    {
        if (base.OnButtonDown(buttonType))
        {
            return true;
        }

        if (kappaToCarry == null)
        {
            return false;
        }

        bool tossItem = buttonType == InputButtons.PAD_WEST;
        if (tossItem)
        {
            if (kappaToCarry.HasGrabbedSomething())
            {
                if (kappaToCarry.CarriedObjIsThrowable())
                {
                    // A second press while already charging is not consumed and leaves the first
                    // start time in place.
                    if (pressTimer == null)
                    {
                        pressTimer = Time.time;
                    }
                    else
                    {
                        // too bad for measuring how long key is down, but no time to code other process
                        return false;
                    }
                    return true;
                }
                // Objects that cannot be thrown are dropped at once on press.
                kappaToCarry.Drop();
                return true;
            }
        }

        return false;
    }

    public override bool OnButtonUp(InputButtons buttonType)
    {
        if (base.OnButtonUp(buttonType))
        {
            return true;
        }

        // Any button released while charging throws the object, with the held time in seconds as
        // charge.
        if (pressTimer != null)
        {
            float chargeTime = Time.time - (float)pressTimer;
            kappaToCarry.Throw(chargeTime);
            pressTimer = null;
            return true;
        }

        return false;
    }
}
