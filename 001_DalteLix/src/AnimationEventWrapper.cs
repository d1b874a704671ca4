/*
 * Plays, stops or keys off FMOD emitters through FmodWrapper.Wrapper from protected handlers. The
 * required StudioEventEmitter puts a component on this object, but targetEmitter is a separate
 * serialized reference, and each handler logs and returns when it is null. onPlayEmitterByName
 * instead looks up a global emitter by transform name.
 */
using FMODUnity;
using UnityEngine;
using fwp.localizator;

[RequireComponent( typeof( StudioEventEmitter ) )]
public class AnimationEventWrapper : MonoBehaviour
{
    [SerializeField]
    public StudioEventEmitter targetEmitter;

    protected void onPlayEmitter()
    {
        if( targetEmitter == null )
        {
            TiniesCoreLogs.logInte( "no emitter setup on " + name, this );
            return;
        }
        FmodWrapper.Wrapper.playSpecificEmitter( targetEmitter );
    }

    protected void onPlayEmitterByName( string emitterTransformName )
    {
        if( emitterTransformName == null )
        {
            TiniesCoreLogs.logInte( "no emitter name setup on " + name, this );
            return;
        }
        // Only null is rejected here; an empty name is passed on.
        FmodWrapper.Wrapper.playGlobalEmitter( emitterTransformName );
    }

    protected void onStopEmitter()
    {
        if (targetEmitter == null)
        {
            TiniesCoreLogs.logInte("no emitter setup on " + name, this);
            return;
        }
        FmodWrapper.Wrapper.stopSpecificEmitter( targetEmitter );
    }

    protected void keyOffSpecificEmitter( )
    {
        if( targetEmitter == null )
        {
            TiniesCoreLogs.logInte( "no emitter setup on " + name, this );
            return;
        }
        FmodWrapper.Wrapper.keyOffSpecificEmitter( targetEmitter );
    }
}
