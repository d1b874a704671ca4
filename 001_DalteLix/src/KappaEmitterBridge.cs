/*
 * Gives a kappa its sound layer. StudioEventEmitters under the object are cached at EarlyInit,
 * unpaused on materialize, paused on dematerialize, and looked up by name for play, stop, key-off
 * and positioning through FmodWrapper.Wrapper. Footsteps come from an optional SubEmitterFootsteps
 * built in Init or by enableFootsteps. Selecting or unselecting the object plays the emitter whose
 * name ends in "switch".
 */
using System.Linq;
using FMODUnity;
using UnityEngine;
using static SubEmitterFootsteps;

public class KappaEmitterBridge : KappaBase, ISelectable, iTiniesFacebook, fwp.industries.facebook.IFacebook
{
    public bool enableFootstepsAtStart;
    public SubEmitterFootsteps footsteps;

    public override void EarlyInit()
    {
        base.EarlyInit();
        // The cache is filled here, before Init, so materialize and the lookups can use it;
        // stringifyOneLiner reads its Length and expects it to be filled.
        fetchEmitters();
    }

    public override void Init( BrainBase brain )
    {
        base.Init( brain );

        if( enableFootstepsAtStart )
            enableFootsteps();
    }

    private StudioEventEmitter[] localEmitters;

    private void fetchEmitters()
    {
        localEmitters = GetComponentsInChildren<StudioEventEmitter>();
    }

    public void enableFootsteps()
    {
        // Each call builds a fresh SubEmitterFootsteps over this bridge and replaces any earlier
        // one.
        footsteps = new SubEmitterFootsteps( this );
    }

    public override void materialize()
    {
        base.materialize();

        if( localEmitters != null )
        {
            for( int i = 0; i < localEmitters.Length; i++ )
            {
                // Only instances that are already valid are unpaused; emitters never started are
                // left untouched.
                if( localEmitters[i].EventInstance.isValid() )
                    localEmitters[i].EventInstance.setPaused( false );
            }
        }
    }

    public override void dematerialize()
    {
        base.dematerialize();

        if( localEmitters != null )
        {
            for( int i = 0; i < localEmitters.Length; i++ )
                localEmitters[i].EventInstance.setPaused( true );
        }
    }

    bool ISelectable.IsSelectable()
    {
        return true;
    }

    void ISelectable.onSelected()
    {
        playLocalSfx( "switch" );
    }

    void ISelectable.onUnselected()
    {
        playLocalSfx( "switch" );
    }

    public StudioEventEmitter getEmitterByName( string emitterName )
    {
        if( localEmitters == null ) return null;
        if( localEmitters.Length == 0 ) return null;

        for( int i = 0; i < localEmitters.Length; i++ )
        {
            // Exact, case-sensitive match; the first one in cache order wins.
            if( localEmitters[i].name == emitterName )
                return localEmitters[i];
        }
        return null;
    }

    public StudioEventEmitter getEmitterEndsWith( string emitterName )
    {
        if( localEmitters == null ) return null;
        if( localEmitters.Length == 0 ) return null;

        for( int i = 0; i < localEmitters.Length; i++ )
        {
            // Suffix match, so "switch" finds "kappa_switch"; an empty string matches the first
            // cached emitter.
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
            // The text may appear anywhere in the name.
            if( localEmitters[i].name.Contains( nm ) )
                return localEmitters[i];
        }
        return null;
    }

    public void playLocalSfx( string emitterName )
    {
        var emi = getEmitterEndsWith( emitterName );
        // With no matching emitter, nothing is played.
        if( emi == null ) return;
        
        FmodWrapper.Wrapper.playSpecificEmitter( emi );
    }

    public void playLocalSfxAtPosition( string emitterName, Vector3 position )
    {
        var emitter = getEmitterEndsWith( emitterName );
        FmodWrapper.Wrapper.playAtPosition( emitter, position );
    }

    public void updatePosLocalSFX( string emitterName, Vector3 pos )
    {
        var t = getEmitterEndsWith( emitterName );
        // Moves the emitter's transform itself, so it stays at pos after this call.
        t.transform.position = pos;
    }

    public void stopLocalSfx( string emitterName )
    {
        FmodWrapper.Wrapper.stopSpecificEmitter( getEmitterEndsWith( emitterName ) );
    }

    public void keyOffSfx( string emitterName )
    {
        FmodWrapper.Wrapper.keyOffSpecificEmitter( getEmitterEndsWith( emitterName ));
    }

    public override string stringifyOneLiner()
    {
        return base.stringifyOneLiner() + " emitter(s)x" + localEmitters.Length;
    }

    public override string stringify()
    {
        return base.stringify();
    }
}
