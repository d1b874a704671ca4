/*
 * One-time switch. The first interaction activates every shutter collected at build time; later
 * interactions do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class OisterSwitchHand : OisterTouchable
{
    public GameObject[] associatedShutters;
    private List<IShutter> shutters = new List<IShutter>();
    private bool hasBeenPressed = false;

    protected override void build()
    {
        base.build();
        foreach (GameObject g in associatedShutters)
        {
            // Adds one entry per associated GameObject, in array order.
            shutters.Add(g.GetComponent<IShutter>());
        }
    }

    public override void StartInteraction(BrainBase brain, string actionUid)
    {
        if (!hasBeenPressed)
        {
            foreach (IShutter shut in shutters)
            {
                shut.activeShutter(this);
            }
            // Set after the shutters are activated, which blocks any repeat.
            hasBeenPressed = true;
        }
       
    }

}
