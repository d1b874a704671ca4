/*
 * While switched on by ToggleState, tracks the selected tiny critter and drives
 * FmodWrapper.Wrapper.giga_presence from its distance to this object, falling toward 0 as the
 * distance nears distanceMinToProcess. Switching off stops the delayed updates, sets the value to
 * 0 and drops the selection handler; onDestroy also unsubscribes.
 */
using UnityEngine;
using UnityEngine.Events;


using FMODUnity;

public class ProximitySensor : TiniesMiomeObject
{
    private Transform ObjectToCompare
    {
        get
        {
            return this.transform;
        }
    }

    private Transform targetObject;

    [SerializeField, ReadOnly]
    private float lastDistance;
    public float distanceMinToProcess = 60f;

    public void ToggleState( bool state )
    {
        if( state )
        {
            optInDelay( 10 );

            TinySelector.instance.onSelectionChanged += OnTinySelectorChanged;
            // Seeding with the current selection sets the target before any change event arrives.
            OnTinySelectorChanged( TinySelector.instance.getCurrentTiny() );
        }
        else
        {
            optOutDelay();
            FmodWrapper.Wrapper.giga_presence.setValue( 0 );
            TinySelector.instance.onSelectionChanged -= OnTinySelectorChanged;
        }
    }

    protected override void updateDelayed()
    {
        if( targetObject != null && ObjectToCompare != null )
        {
            // The Vector2 distance ignores any z difference, so only x and y count.
            float distance = UnityEngine.Vector2.Distance( ObjectToCompare.position, targetObject.position );

            // At or beyond distanceMinToProcess nothing is sent, so the last value holds until the
            // sensor is switched off.
            if( distance < distanceMinToProcess && distance != lastDistance )
            {
                lastDistance = distance;
                // With a limit of 60, a distance of 15 gives 1 - 15/60 = 0.75 and a distance of 59
                // gives about 0.017.
                float valueToSend = 1f - (distance / distanceMinToProcess);
                FmodWrapper.Wrapper.giga_presence.setValue( valueToSend );
            }
        }
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        if (TinySelector.instance != null) TinySelector.instance.onSelectionChanged -= OnTinySelectorChanged;
    }

    private void OnTinySelectorChanged( ISelectable selection )
    {
        BrainCritterTiny tinyBrain = selection as BrainCritterTiny;

        // A selection that is not a tiny critter keeps the previous target.
        if( tinyBrain != null )
        {
            targetObject = tinyBrain.transform;
            isVerbose();
        }
    }

    public override string stringify()
    {
        string result = base.stringify();

        result += "\ndistance?" + lastDistance + " / min?" + distanceMinToProcess;

        if( targetObject == null )
        {
            result += "\nNO SELECTION";
        }
        else
        {
            result += "\nselection : " + targetObject.name;
        }

        if( ObjectToCompare == null )
        {
            result += "\nNO OBJECT REF FOR DISTANCE";
        }
        else
        {
            result += "\nobj for distance : " + ObjectToCompare.name;
        }

        return result;
    }

}
