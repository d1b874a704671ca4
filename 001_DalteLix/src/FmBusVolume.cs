/*
 * Applies the saved master volume to an FMOD bus once the bus can be fetched. Start polls every
 * frame until the bus handle is valid, sets the volume to 1, then applies the TiniesUserConfs
 * value if it differs. After that, inject writes the volume and getFmodBusVolume reads it back
 * from FMOD.
 */
using UnityEngine;
using FMODUnity;
using FMOD.Studio;
using UnityEngine.Audio;
using System.Collections;

public class FmBusVolume : MonoBehaviour
{
    private FMOD.Studio.Bus masterBus;
    private string masterBusString = "Bus:/";

    public AudioMixer mixerMaster;
    private string masterVolumeName = "MasterVolume";

    [ReadOnly,SerializeField]
    private float _master = 1f;
    private float master
    {
        set
        {
            _master = value;
            // Before the bus is valid the value is only stored, and Start later overwrites it with
            // 1 or the saved volume.
            if( !masterBus.isValid() ) return;
            masterBus.setVolume( _master );
            if( _master <= 0f )
                UnityEngine.Debug.LogWarning( "master bus volume <= 0f | MUTED" );
        }
    }

    private IEnumerator Start()
    {
        masterBus = FMODUnity.RuntimeManager.GetBus( masterBusString );

        while( masterBus.isValid() == false )
        {
            yield return null;
            masterBus = FMODUnity.RuntimeManager.GetBus( masterBusString );
        }

        // Writing 1 first means a saved volume of exactly 1 needs no second write.
        master = 1f;

        float actualSavedVol = TiniesUserConfs.audio_volume_master.get();
        if( actualSavedVol != _master )
            master = actualSavedVol;
    }

    private void apply( float vol )
    {
        if( masterBus.isValid() ) masterBus.setVolume( vol );
        if( mixerMaster != null )
        {
            float pseudodB = UnityEngine.Mathf.Log10( vol * 20 );

            mixerMaster.SetFloat( masterVolumeName, pseudodB );
        }
    }

    public void inject( float volume )
    {
        master = volume;
    }

    public float getFmodBusVolume()
    {
        masterBus.getVolume( out float value );
        return value;
    }
}
