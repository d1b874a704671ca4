/*
 * Timeline ear that sends the selected critter brain walking to a Transform at a chosen pace,
 * keeping an Animator disabled during the walk. Execute puts the controller into its go-to state.
 * Reaching the destination calls onDone, which runs Ended to re-enable the Animator and optionally
 * move the timeline.
 */
using System;
using UnityEngine;

public class EarOrderGoTo : TignalEarOrderStoppable
{
    [Tooltip("This Animator will be killed while the order is ongoing. Leave blank if no Animator to kill")]
    public Animator animatorToKill;

    [Header("goto")]
    public Transform destination;

    public MovementPace movementPace;

    [Tooltip("The Timeline will jump at this time at the end of order (in seconds). Leave -1 if no jump needed")]
    public float timeAtEndOfOrder = -1;

    protected override void Execute(Action onDone)
    {
        var simple = brainTarget.Get() as BrainCritterTiny;

        var controller = simple.GetConcreteCapacityOfType<KappaController>();
        MastaGoToAI gotoState = controller.GetStateOfType<MastaGoToAI>();

        gotoState.SetDestination(destination, movementPace.ToMotion(), onDestinationReached: () => onDone?.Invoke(), onInterruption: ()=>{});

        controller.SetState(gotoState);

        if(animatorToKill) {
            animatorToKill.enabled = false;
        }
    }

    protected override void Ended()
    {
        base.Ended();
        // -1 means no jump; any value above it, 0 included, sets the director's time.
        if(timeAtEndOfOrder > -1){
        director.time = timeAtEndOfOrder;
        }
        if(animatorToKill) {
            animatorToKill.enabled = true;
        }
    }

}
