/*
 * The base audio player that a video player drives through the iAudio interface. Each instance
 * stores itself in the static aPlayer when built, and logs an error if one was already stored, so
 * the last one built is used. PrepAudioAsync fetches a clip through the subclass's execFetchClip.
 * PrepAudio then clears the old clip, assigns the new one and resets the volume. PlaybackStart and
 * eventPlaybackStart play the clip. PlaybackEnd, CleanUp and eventPlaybackEnd clear it, which also
 * releases it by name through AddrAudioClip.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public abstract class UnityAudioPlayer : TiniesObject, MultiplatformVideoPlayer.iAudio
{
    public static UnityAudioPlayer aPlayer;
    protected MultiplatformVideoPlayer vp;
    [SerializeField]
    AudioSource uSource;

    public abstract IEnumerator execFetchClip(string clipPath, System.Action<AudioClip> loadedClip);

    protected override bool isVerbose() { return base.isVerbose() || Terbosity.Video || fwp.verbosity.Verbosity.isToggled(fwp.verbosity.VerbosityUniversal.Audio); }

    public AudioSource Source=>uSource;

    public bool HasAudioClip=>uSource.clip!=null;

    /// <summary>
    /// uSource is tested first because HasAudioClip reads uSource.clip without a null check.
    /// </summary>
    public bool CanPlay=>uSource!=null && HasAudioClip;

    public virtual string getLanguagePrefix() { return string.Empty; }

    protected override void build()
    {
        base.build();
        if (aPlayer != null)
        {
            Debug.LogError("aplayer.build() BUT already have ANOTHER audio player somewhere ? "+aPlayer ,aPlayer);
            Debug.LogError("> aplayer:"+aPlayer.name, aPlayer);
        }
        aPlayer = this;
    }

    public bool IsPlaying()
    {
        return this.CanPlay && uSource.isPlaying;
    }

    public void PrepAudio(MultiplatformVideoPlayer vp, AudioClip clip)
    {
        this.vp = vp;
        clearClip();
        if(clip!=null) { assignAudioClip(clip); }

        // Volume resets to 1.0 times SolveInternalVolumeFactor, so a factor of 0.5 gives 0.5.
        SetVolume(1.0f);
    }

    public IEnumerator PrepAudioAsync(MultiplatformVideoPlayer vp, string clipPath)
    {
        this.vp = vp;
        AudioClip _clip = null;
        if (!string.IsNullOrEmpty(clipPath))
        {
            bool token = false;
            yield return execFetchClip(clipPath, (AudioClip clip) =>
            {
                _clip = clip;
                token = true;
            });
            // This wait also holds if a fetch calls back after its coroutine ends. A fetch that
            // never calls back keeps this coroutine waiting.
            yield return new WaitUntil(() => token);
        }
        // With an empty clipPath nothing is fetched and PrepAudio only clears the current clip.
        PrepAudio(vp, _clip);
    }

    void assignAudioClip(AudioClip clip)
    {
        this.Source.clip = clip;

        if (clip == null)
        {
            Debug.LogWarning("clip is null");
            Source.Stop();
            return;
        }
    }

    public virtual void SetVolume(float vol)
    {
        Source.volume = vol * SolveInternalVolumeFactor();
    }

    protected virtual float SolveInternalVolumeFactor() { return 1.0f; }
    public float PlaybackStart()
    {
        if (!this.CanPlay)
        {
            // Returns -1 when nothing can play, otherwise the clip length in seconds.
            return -1.0f;
        }
        uSource.Play();
        return uSource.clip.length;
    }

    public void PlaybackEnd()
    {
        uSource.Stop();
        clearClip();
    }

    public void CleanUp()
    {
        clearClip();
    }

    void clearClip()
    {
        if(uSource==null) { return; }

        if (uSource.clip == null) { return; }

        if (uSource.clip != null)
        {
            uSource.Stop();
            // The clip is released by name through AddrAudioClip before the reference is dropped.
            AddrAudioClip.destroyAudioClip(uSource.clip.name);
        }

        uSource.clip = null;
    }

    public void eventPlaybackStart()
    {
        if(!this.CanPlay)
        {
            Debug.LogWarning("/? cant : play");
            Debug.LogWarning(stringify());
            return;
        }

        // FMOD nuance : to deal with event triggered at end being played from audio player
        uSource.volume = 0.0f;
        // Stop then Play restarts the clip from the start while muted, and it ends at volume 1.0.
        uSource.Stop();
        uSource.Play();
        uSource.volume = 1.0f;
    }

    public void eventPlaybackEnd()
    {
        // FMOD nuance : to deal with event triggered at end being played from audio player
        clearClip();
    }


    public override string stringify()
    {
        var __l0 = stringifyFormatStatus(CanPlay, "CanPlay");
        var __l1 = stringifyFormatStatus(uSource!=null, "source");
        var __l2 = stringifyFormatStatus(HasAudioClip, "clip");

        return base.stringify() + __l0 + __l1 + __l2;
    }
}
