/*
 * Makes the entity look up or down when it stands still with the left stick pushed almost fully
 * vertical for half a second. The timer runs on physics steps and resets whenever the entity moves
 * or the stick's vertical magnitude drops below 0.9. Flipping the stick from up to down in one
 * step while held starts looking the other way without waiting again. Exiting while looking stops
 * the look.
 */
using UnityEngine;

public class ObserveInput : MachinaState
{
    private KappaCollisionInfo collisionInfo;
    private KappaToObserve kappaToObserve;

    private float timer;
    private bool looking;
    private float previousJoyLeftYValue;
    private const float DURATION_BEFORE_TRIGGERING_LOOKING = .5f;

    public override void OnEnter()
    {
        base.OnEnter();

        InitProvider(ref collisionInfo);
        InitAction(ref kappaToObserve);

        timer = 0;
        looking = false;
        previousJoyLeftYValue = 0;
    }

    public override void OnExit()
    {
        base.OnExit();
        if (looking)
        {
            kappaToObserve?.Stop();
        }
    }

    public override void FixedUpdateMasta(float fdt)
    {
        base.FixedUpdateMasta(fdt);

        UpdateTimer(fdt);
        HandleTransitions();

        previousJoyLeftYValue = joyLeftValue.y;
    }

    private void UpdateTimer(float fdt)
    {
        if (IsImmobile() && Mathf.Abs(joyLeftValue.y) >= 0.9f)
        {
            timer += fdt;
        }
        else
        {
            timer = 0;
        }
    }

    private bool IsImmobile()
    {
        return collisionInfo.GetCurrentVelocity() == Vector2.zero;
    }

    private void HandleTransitions()
    {
        // Example: with 0.02 s steps, the timer reaches 0.5 after 25 steady steps and looking
        // starts. A sign change in the stick while the timer is still over the threshold restarts
        // the look.
        if (timer >= DURATION_BEFORE_TRIGGERING_LOOKING && (!looking || StickHasBeenSwitched()))
        {
            looking = true;
            OnStartLooking();
        }
        else if (timer < DURATION_BEFORE_TRIGGERING_LOOKING && looking)
        {
            looking = false;
            OnStopLooking();
        }
    }

    private bool StickHasBeenSwitched()
    {
        return Mathf.Sign(previousJoyLeftYValue) != Mathf.Sign(joyLeftValue.y);
    }

    private void OnStartLooking()
    {
        // Mathf.Sign returns 1 for zero, but the 0.9 magnitude requirement keeps a zero value from
        // reaching this point.
        bool stickAimingUp = Mathf.Sign(joyLeftValue.y) == 1;
        if (stickAimingUp)
        {
            kappaToObserve?.LookUp();
        }
        else
        {
            kappaToObserve?.LookDown();
        }
    }

    private void OnStopLooking()
    {
        kappaToObserve?.Stop();
    }
}
