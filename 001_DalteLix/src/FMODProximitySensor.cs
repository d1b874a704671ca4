/*
 * Maps the distance between this object and the selected tiny critter to an FMOD global parameter.
 * setupLate subscribes to selection changes and takes the current selection. updateDelayed then
 * sends 1 at distanceMinToProcess, falling to 0 at distanceMaxToProcess. onDestroy removes the
 * subscription.
 */
using UnityEngine;
using UnityEngine.Events;


using FMODUnity;

public class FMODProximitySensor : TiniesMiomeObject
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
    private float lastDistance = -1f;
    public float distanceMinToProcess = 0f;
    public float distanceMaxToProcess = 60f;

    public string fmodGlobalParamName = "";

    protected override void setupLate()
    {
        base.setupLate();
        optInDelay( 10 );

        TinySelector.instance.onSelectionChanged += OnTinySelectorChanged;
        // Seeding with the current selection lets the sensor work before the first change event
        // arrives.
        OnTinySelectorChanged( TinySelector.instance.getCurrentTiny() );
    }

    protected override void updateDelayed()
    {
        if( targetObject != null && ObjectToCompare != null )
        {
            float distance = UnityEngine.Vector3.Distance( ObjectToCompare.position, targetObject.position );

            // Outside the band nothing is sent, so the parameter holds its last in-range value.
            bool processing = distance >= distanceMinToProcess && distance <= distanceMaxToProcess;

            bool distanceChanged = !Mathf.Approximately( distance, lastDistance );

            if( processing && distanceChanged )
            {
                lastDistance = distance;

                // The small floor keeps the division defined when min and max are equal.
                float range = Mathf.Max( 0.0001f, distanceMaxToProcess - distanceMinToProcess );

                // With min 0 and max 60, a distance of 15 gives 1 - 15/60 = 0.75 and a distance of
                // 60 gives 0.
                float valueToSend = 1f - ((distance - distanceMinToProcess) / range);
                valueToSend = Mathf.Clamp01( valueToSend );
                // An empty name skips the send, but lastDistance has already been recorded.
                if(fmodGlobalParamName != "")
                    FmodWrapper.Wrapper.SetGlobalParameter( fmodGlobalParamName, valueToSend );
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

        // A selection that is not a BrainCritterTiny leaves the previous target in place.
        if( tinyBrain != null )
        {
            targetObject = tinyBrain.transform;
            isVerbose();
        }
    }

    public override string stringify()
    {
        string result = base.stringify();

        result += "\ndistance?" + lastDistance + " / min?" + distanceMinToProcess + " / max?" + distanceMaxToProcess;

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

    private void OnDrawGizmosSelected()
    {
        Color tmp = Gizmos.color;
        Gizmos.color = new Color( 0, 1, 1, .25f );
        // The cyan sphere marks the outer limit and the yellow one the inner limit.
        Gizmos.DrawWireSphere( this.transform.position, distanceMaxToProcess );
        Gizmos.color = new Color( 1, 0.92f, 0.016f, .25f );
        Gizmos.DrawWireSphere( this.transform.position, distanceMinToProcess );
        Gizmos.color = tmp;
    }

}
