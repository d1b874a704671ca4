/*
 * Toggles associated shutters from a brain's hook state. StartInteraction only remembers the
 * brain. Each update compares the Hooked flag of the brain's swing capacity with the last value
 * seen, and on every change calls activeShutter on each shutter. Hooking and then unhooking
 * therefore notifies the shutters twice per cycle, and the brain is forgotten on unhook.
 */
using System.Collections.Generic;
using UnityEngine;

public class OisterSwitchHookable : OisterAttachmentPoint
{
    public GameObject[] associatedShutters;

    private bool activeSwitch=false;
    bool isHooked=false;
    BrainBase hookedBrain;
    List<IShutter> shutters = new List<IShutter>();

    protected override void build()
    {
        base.build();
    
        //Get Shutters
        foreach (var obj in associatedShutters)
        {
           // An object without an IShutter component adds a null entry.
           shutters.Add(obj.GetComponent<IShutter>());
        }
    }
    public override void StartInteraction(BrainBase brain, string actionUid)
    {
        hookedBrain = brain;
        Debug.Log("isHooked true");
    }
    protected override void oisterUpdate()
    {
        base.oisterUpdate();
        if(hookedBrain != null)
        {
            if(hookedBrain.GetConcreteCapacityOfType<KappaToSwing>().Hooked() != isHooked)
            {
                isHooked = hookedBrain.GetConcreteCapacityOfType<KappaToSwing>().Hooked();
                activeSwitch = true;
                if(!isHooked)
                {
                    hookedBrain = null;
                }
            }
            if(activeSwitch)
            {
                activeSwitch = false;
                foreach (var obj in shutters)
                {
                    obj.activeShutter(this);
                }
            }
        }
    }
}
