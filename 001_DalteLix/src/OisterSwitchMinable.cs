/*
 * Interaction arms a switch. The next update activates every linked shutter once and disarms the
 * switch; with a delay set, this happens on the first update after the delay elapses.
 */
using System.Collections.Generic;
using UnityEngine;

public class OisterSwitchMinable : OisterMinable
{
    private List<IShutter> shutters = new List<IShutter>();
    public float timeToWaitBeforeActivateShutters;
    public GameObject[] associatedShutters;
    private bool hasBeenActivate;
    private float elapsedTime;

    protected override void build()
    {
        base.build();
        // Only linked objects that carry an IShutter component are kept; others are dropped.
        foreach (GameObject shutter in associatedShutters)
        {
            IShutter shut = shutter.GetComponent<IShutter>();
            if (shut != null)
            {
                shutters.Add(shut);
            }
        }
    }

    public override void StartInteraction(BrainBase brain, string actionUid)
    {
        hasBeenActivate = true;
    }

    protected override void oisterUpdate()
    {
        base.oisterUpdate();
        if (hasBeenActivate)
        {
            // With a delay of 2, the shutters fire on the first update where accumulated delta
            // time exceeds 2 seconds; the timer then resets for the next activation.
            if (timeToWaitBeforeActivateShutters > 0)
            {
                elapsedTime += Time.deltaTime;
                Debug.Log("time : " + elapsedTime.ToString());
                if (elapsedTime > timeToWaitBeforeActivateShutters)
                {
                    foreach (IShutter shutter in shutters)
                    {
                        shutter.activeShutter(this);
                    }

                    elapsedTime = 0;
                    hasBeenActivate = false;
                }
            }
            else
            {
                // A zero or negative delay fires on the next update.
                foreach (IShutter shutter in shutters)
                {
                    shutter.activeShutter(this);
                }

                hasBeenActivate = false;
            }
        }
    }
}
