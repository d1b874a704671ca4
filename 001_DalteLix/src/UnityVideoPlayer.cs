/*
 * Fills the hooks of the MultiplatformVideoPlayer base class with calls on a Unity VideoPlayer
 * component, and leaves the actual clip loading to subclasses through HasValidLoadableVideoData
 * and execLoadPlugVideo. setupDelayed checks that the VideoPlayer exists and binds it to a camera
 * whose name contains "Video". doVideoLoad optionally routes audio, validates the data and runs
 * the subclass load. doVideoPlay starts playback and moves vState from buffering to playing once
 * the player reports it is playing; while playing, doVideoUpdate reports progress and debug lines.
 */
using System;
using System.Collections;
using DalteLix;
using UnityEngine;
using UnityEngine.Video;

public abstract class UnityVideoPlayer : MultiplatformVideoPlayer
{
    public const string addr_path = "medias";
    [SerializeField,Tooltip("unity videoplayer component")]
    protected VideoPlayer vp;
    [SerializeField,Tooltip("unity audioplayer component")]
    protected UnityAudioPlayer ap;

    Camera videoCamera;

    /// <summary>
    /// The audio layer as a UnityAudioPlayer, or null when the layer is missing or of another type.
    /// </summary>
    protected UnityAudioPlayer UAP{
        get{
            return this.audioLayer as UnityAudioPlayer;
        }
    }

    public override double GetVideoPlaybackLength(){
        return vp.length;
    }

    public override double GetVideoPlaybackTime()
    {
        return vp.time;
    }

    /// <summary>
    /// Prefers the serialized player; otherwise falls back to the static UnityAudioPlayer.aPlayer
    /// and caches it in ap, returning null when neither exists.
    /// </summary>
    protected override iAudio fetchAudio()
    {
        if(ap!=null)return this.ap;
        if (UnityAudioPlayer.aPlayer != null)
        {
            this.ap = UnityAudioPlayer.aPlayer;
        }
        return this.ap;
    }

    protected override string getAddrPath()
    {
        return string.Empty;
    }

    protected override bool isVideoLooping()
    {
        return vp.isLooping;
    }

    protected override void setupDelayed()
    {
        base.setupDelayed();

        // Without a VideoPlayer, the component disables itself and skips the camera setup.
        if(vp==null){
            Debug.LogError("no component <VideoPlyer> found in context");
            this.enabled = false;
            return;
        }

        // Every camera is scanned and the last one whose name contains "Video" is kept. If none
        // matches, targetCamera is set to null and the search runs again on the next setup.
        if(videoCamera==null){
            var allCams = UnityEngine.GameObject.FindObjectsByType<Camera>(FindObjectsSortMode.None);
            foreach (var c in allCams){
                if (c.name.Contains("Video"))
                {
                    this.videoCamera = c;
                }
            }

            vp.targetCamera = this.videoCamera;
            log("setup camera : "+this.videoCamera,this.videoCamera);
        }
    }

    protected override IEnumerator doVideoLoad()
    {
        log("setuping video with VideoPlayer component");

        if (this.audioLayer!=null)
        {
            solveAdvancedAudioSetup();
        }

        log("video.unity.load\t<b>"+_videoData.UID+"</b>");
        // Invalid data ends the coroutine before any load, and vState is not changed here.
        if (!HasValidLoadableVideoData())
        {
            log("video.load.warning : invalid video data, skipping load alltogether");
            yield break;
        }

        // Yielding the nested coroutine makes this load wait until the subclass load finishes.
        yield return execLoadPlugVideo();
    }

    protected abstract bool HasValidLoadableVideoData();
    protected abstract IEnumerator execLoadPlugVideo();

    protected override IEnumerator doVideoPlay() {

        if (!isSetupForPlayback())
        {
            log("video.play but not setup for playback (yet ?)");
            yield break;
        }

        log("vp.Play() ; clip ? " + _videoData.UID);
        this.vp.Play();
        this.vState = VideoState.buffering;

        log("vp.play.play?");
        // Polls isVideoPlaying each frame; if it never becomes true, vState stays at buffering.
        yield return new WaitUntil(()=> this.isVideoPlaying() );
        log("vp.play.play!");
        this.vState = VideoState.playing;
    }

    public override bool isVideoPlaying() {
        
        // Reports playing only if loading has not failed, the VideoPlayer (when present) is
        // playing, and the base class agrees.
        if (IsFail)
        {
            return false;
        }

        if (this.vp!=null && (vp.isPlaying == false))
        {
            return false;
        }

        return base.isVideoPlaying();
        
    }

    protected override void pauseToggleVideoPlayer() {
        vp.Pause();
    }

    protected override void restartVideo() {
        vp.Play();
    }

    protected void skipFFwd(float overrideSkipDelta = 0f){
        
    }

    protected override void stopVideoPlayer() {
        if (vp!=null)
        {
            this.vp.Stop();
        }
    }

    /// <summary>
    /// Seconds into the clip from the base progression, e.g. length 120 and progression 0.25 give
    /// 30.
    /// </summary>
    public override double getTimecode() {
        if (this.vp==null){
            return 0;
        }

        return this.vp.length * this.getProgression();
    }

    /// <summary>
    /// Sets timeFfwd as the absolute playback position in seconds, not as an offset from the
    /// current time.
    /// </summary>
    public override void ApplyTimeSkip(double timeFfwd)
    {
        this.vp.time = timeFfwd;
    }

    protected override void setVisible(bool visible) {
        base.setVisible(visible);
        if (this.videoCamera != null)
        {
            this.videoCamera.enabled = visible;
        }
        log("video.unity.visible = " + visible);
    }

    /// <summary>
    /// Solves the volume first. With a UnityAudioPlayer layer, audio track 0 is enabled, its target
    /// source is set to that player's AudioSource, and the volume is applied there too. The direct
    /// volume of track 0 is set in either case.
    /// </summary>
    void solveAdvancedAudioSetup() {
        log("setuping advanced audio ...",UAP);
        var volume = SolveVolume();

        if (UAP==null)
        {
            log("no audio layer to setup ?");
        }
        else
        {
            var audioSource = UAP.Source;

            this.vp.audioOutputMode = VideoAudioOutputMode.DirectOutput;
            this.vp.EnableAudioTrack(0,true);
            this.vp.SetTargetAudioSource(0,audioSource);
            this.vp.controlledAudioTrackCount = 1;

            UAP.SetVolume(volume);
        }

        this.vp.SetDirectAudioVolume(0,volume);
    }

    /// <summary>
    /// Full volume by default; subclasses may override this.
    /// </summary>
    protected virtual float SolveVolume(){
        return 1f;
    }

    protected override void doVideoUpdate() {
        if (this.vp == null)
        {
            return;
        }

        // Only a playing video reports progress.
        if (vState!=VideoState.playing)
        {
            return;
        }

        // Fraction of the clip played, e.g. time 30 of length 120 gives 0.25.
        float vidOverallProgression = (float)vp.time * 1f / (float)vp.length * 1f;
        processNormTime(vidOverallProgression);
        this.debug.addDyn("screen "+Screen.width + "x"+Screen.height);

        if (this.vp != null)
        {
            this.debug.addDyn("prep " + vp.isPrepared);
            this.debug.addDyn("url " + vp.url);
            this.debug.addDyn("time " + vp.time);
            this.debug.addDyn("len " + vp.length);

            if(vp.clip!=null){
                this.debug.addDyn("clip "+vp.clip.width + "x" +vp.clip.height);
                // With a clip assigned, the method returns after logging its size, so "no clip ?"
                // is logged only when no clip is assigned.
                return;
            }
            this.debug.addDyn("no clip ?");
        }
    }

    protected override string packVideoData()
    {
        var str = base.packVideoData();

        str += "play data | time "+vp.time + " / length " + vp.length;

        
        if (vp.clip == null){
            str += "\n no clip";
        }else{
            // Aspect is width over height, e.g. 1920x1080 gives about 1.78.
            float aspect = (float)vp.clip.width / vp.clip.height;
            str += "\n dimension : "+vp.clip.width + "x" + vp.clip.height + " ("+aspect+")";
        }

        return str;
    }

}
