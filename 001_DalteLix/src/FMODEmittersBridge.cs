/*
 * Caches the StudioEventEmitters on this object and its children at Awake, unpausing their running
 * instances then and pausing them on destroy. Name lookups over that cache feed the play, stop and
 * key-off calls sent through FmodWrapper.Wrapper.
 */
using System.Linq;
using FMODUnity;
using UnityEngine;

public class FMODEmittersBridge : MonoBehaviour
{
    private StudioEventEmitter[] localEmitters;

    public void Awake()
    {
        fetchEmitters();
        if( localEmitters != null )
        {
            for( int i = 0; i < localEmitters.Length; i++ )
            {
                // Only instances that are already valid are unpaused; emitters never started are
                // left alone.
                if( localEmitters[i].EventInstance.isValid() )
                    localEmitters[i].EventInstance.setPaused( false );
            }
        }
    }

    public void OnDestroy()
    {
        if( localEmitters != null )
        {
            for( int i = 0; i < localEmitters.Length; i++ )
                localEmitters[i].EventInstance.setPaused( true );
        }
    }

    private void fetchEmitters()
    {
        // By default GetComponentsInChildren includes this object but skips inactive children, so
        // emitters inactive at Awake are not cached.
        localEmitters = GetComponentsInChildren<StudioEventEmitter>();
    }

    public StudioEventEmitter getEmitterEndsWith( string emitterName )
    {
        if( localEmitters == null ) return null;
        if( localEmitters.Length == 0 ) return null;

        // Returns the first match in cache order. "switch" matches both "sfx_switch" and "switch",
        // and an empty string matches any name, so it returns the first emitter.
        for( int i = 0; i < localEmitters.Length; i++ )
        {
            if( localEmitters[i].name.EndsWith( emitterName ) )
                return localEmitters[i];
        }
        return null;
    }

    public StudioEventEmitter getEmitterContains(string nm)
    {
        if( localEmitters == null ) return null;
        if( localEmitters.Length == 0 ) return null;

        for( int i = 0; i < localEmitters.Length; i++ )
        {
            // The text may appear anywhere in the name, so "step" matches "footstep_left".
            if( localEmitters[i].name.Contains( nm ) )
                return localEmitters[i];
        }
        return null;
    }

    public void playLocalSfx( string emitterName )
    {
        if( localEmitters == null )
            return;

        FmodWrapper.Wrapper.playSpecificEmitter( getEmitterEndsWith( emitterName ) );
    }

    public void stopLocalSfx( string emitterName )
    {
        if( localEmitters == null ) return;
        FmodWrapper.Wrapper.stopSpecificEmitter( getEmitterEndsWith( emitterName ) );
    }

    public void keyOffSfx( string emitterName )
    {
        if( localEmitters == null ) return;
        FmodWrapper.Wrapper.keyOffSpecificEmitter( getEmitterEndsWith( emitterName ) );
    }
}
