using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;

/// <summary>
/// Base for a video player that drives a fixed flow: optional audio prep, load, playback loop, end
/// and cleanup. Subclasses supply loading, playing, timing and the audio layer.
/// </summary>
public abstract class MultiplatformVideoPlayer : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last player to wake wins; GroupDebug.show reads it, so debug output
    /// needs a player to have woken first.
    /// </summary>
    public static MultiplatformVideoPlayer instance;
    [System.Serializable]
    public class VideoData
    {
        public DataVideo deets;
        public bool looping;
        public bool subtitles;
        public string UID => deets.GetVideoName();
        public string AddrPath => deets.GetVideoName();
        public string UrlPath => deets.GetVideoNameExt();
        public bool skippable = true;
    }

    [System.Serializable]
    public struct GroupPlaceholder
    {
        public CanvasGroup group;
        public TextMeshProUGUI label;

        public void hide() => group.alpha = 0.0f;
        public void show(string lbl)
        {
            label.SetText(lbl);
            group.alpha = 1.0f;
        }
    }
    public GroupPlaceholder placeholder;

    [System.Serializable]
    public struct GroupDebug
    {
        public CanvasGroup group;

        public TextMeshProUGUI logsStatic;
        public TextMeshProUGUI logsDynamic;

        public void hide()
        {
            group.alpha = 0.0f;
            logsStatic.enabled = logsDynamic.enabled = false;
        }

        public void clear()
        {
            if (logsDynamic != null)
            {
                logsDynamic.SetText(string.Empty);
            }
            if (logsStatic != null)
            {
                logsStatic.SetText(string.Empty);
            }
        }

        public void addDyn(string msg)
        {
            if (logsDynamic == null)
            {
                return;
            }
            logsDynamic.text += "\n" + msg;
            logsDynamic.enabled = logsDynamic.text.Length > 0;
            show();
        }
        public void addSta(string msg)
        {
            if (logsStatic == null)
            {
                return;
            }
            logsStatic.text += "\n" + msg;
            logsStatic.enabled = logsStatic.text.Length > 0;
            show();
        }

        /// <summary>
        /// Debug panels only become visible when the player is verbose; the text is still appended
        /// either way.
        /// </summary>
        void show() { if (!instance.isVerbose()) { return; } group.alpha = 1.0f; }
    }

    public GroupDebug debug;

    /// <summary>
    /// Fast-forward lands this many seconds before the end, so the video finishes on its own and
    /// raises its normal end path.
    /// </summary>
    public const float FFWD_VIDEO_DELTA = 0.01f;

    [SerializeField,Header("debug view"),ReadOnly]
    protected float videoNormTime;

    /// <summary>
    /// Order matters: IsPrep and the playback check compare states with &gt; and &gt;=, so new
    /// states must keep loading steps before load_success.
    /// </summary>
    public enum VideoState { none, warm, load_prime, load_fail, load_success, buffering, playing, pause, end }

    [Tooltip("target rendering surface")]
    public RawImage rawCarry;

    public interface iAudio
    {
        bool IsPlaying();
        IEnumerator PrepAudioAsync(MultiplatformVideoPlayer videoPlayer, string clipPath);
        float PlaybackStart();
        void PlaybackEnd();
        void CleanUp();
    }

    protected iAudio audioLayer;

    protected abstract iAudio fetchAudio();

    public System.Action<bool> onVideoSetup;//true success|false failure
    public System.Action<double> onVideoUpdate;
    public System.Action onVideoPlaybackStart;
    public System.Action onVideoPlaybackEnd;
    public System.Action onVideoSkipped;

    protected VideoState vState = VideoState.none;


    protected VideoData _videoData;
    protected abstract IEnumerator doVideoLoad();
    protected abstract IEnumerator doVideoPlay();
    protected abstract bool isSetupForPlayback();

    protected abstract void stopVideoPlayer();
    protected abstract void restartVideo();
    protected abstract bool isVideoLooping();

    protected abstract void doVideoUpdate();

    public abstract double GetVideoPlaybackLength();
    public abstract double GetVideoPlaybackTime();

    public abstract void ApplyTimeSkip(double timeFfwd);

    public abstract double getTimecode();

    public bool IsPlaying => vState == VideoState.playing;
    public bool IsEnd => vState == VideoState.end;
    /// <summary>
    /// True for every state after warm, including load_fail, so it does not mean the load
    /// succeeded.
    /// </summary>
    public bool IsPrep => vState > VideoState.warm;
    public bool IsFail => vState == VideoState.load_fail;

    public VideoData Data => _videoData;


    void Awake()
    {
        instance = this;
        placeholder.hide();
        debug.hide();
    }

    /// <summary>
    /// The player starts disabled and hidden; Update, and with it the per-frame update and
    /// onVideoUpdate, only runs once a load succeeds and activatePlayer is called.
    /// </summary>
    IEnumerator Start()
    {
        deactivate();
        hide();
        yield return execDelayed();
        setupDelayed();
    }
    protected virtual IEnumerator execDelayed()
    {
        yield return null;
    }
    protected virtual void setupDelayed()
    {

    }

    public void activatePlayer()
    {
        enabled = true;
    }
    public void deactivate()
    {
        enabled = false;
    }

    void Update()
    {
        // Dynamic and static logs are wiped every frame, so anything appended only lasts until the
        // next Update.
        debug.clear();
        if (vState == VideoState.playing)
        {
            doVideoUpdate();
            onVideoUpdate?.Invoke(this.getTimecode());
        }
    }

    public virtual bool isVerbose() { return false; }

    protected abstract void pauseToggleVideoPlayer();

    /// <summary>
    /// Full life of one video, meant to run as a coroutine. Audio is prepared before the video so
    /// both can start together in execVideoPlayback. On exit all callbacks are dropped, so
    /// listeners must subscribe again for each call.
    /// </summary>
    public IEnumerator execPlayer(VideoData data, string audioFileName = null)
    {
        _videoData = data;//whats playing
        vState = VideoState.warm;
        placeholder.hide();


        audioLayer = fetchAudio();
        if (audioLayer == null)
        {
            log("/? <color=orange>no audio layer</color>");
        }
        else
        {
            log("+audio layer", audioLayer);
            // Frees any clip left from an earlier video even when no new audio file is given.
            audioLayer.CleanUp();
            if (!string.IsNullOrEmpty(audioFileName))
            {
                yield return audioLayer.PrepAudioAsync(this, audioFileName);
            }
        }

        yield return prepVideo();

        if (IsPrep) { log("video.prep.DONE"); }
        if (IsFail) { log("video.prep.FAILED"); }

        yield return execVideoPlayback();

        vState = VideoState.end;

        cleanUp();
    }

    protected virtual string getAddrPath() { return string.Empty; }

    IEnumerator prepVideo()
    {
        log("video.prep     file: " + _videoData.UID);

        // -1 marks "not started"; execVideoPlayback resets it to 0 once loading is done.
        videoNormTime = -1.0f;

        vState = VideoState.load_prime;

        yield return doVideoLoad();
        var _playerReady = isSetupForPlayback();
        if (!_playerReady)
        {
            vState = VideoState.load_fail;
            log("setup.result   <color=red>failure</color> | state:"+vState);
            Debug.LogWarning("video.failed : " + _videoData.UID);
        }
        else
        {
             vState = VideoState.load_success;
            log("setup.result   <color=green>success</color>");
            // Playback is started and the player enabled only after a successful setup; on failure
            // the surface stays hidden.
            yield return doVideoPlay();
            activatePlayer();

            show();
        }
        // Fires once per load with the setup result, after the surface is shown on success.
        onVideoSetup?.Invoke(_playerReady);
    }

    IEnumerator execVideoPlayback()
    {
        videoNormTime = .0f;
        onVideoPlaybackStart?.Invoke();

        // Covers load_success and every later state; a failed or unfinished load takes the
        // placeholder branch.
        if (vState >= VideoState.load_success)
        {
            log("playback.play state:" + vState);
            audioLayer?.PlaybackStart();
            var __playtime = videoNormTime;
            while (isVideoPlaying())
            {
                // Progress is logged only when the percentage changes, e.g. 0.412 to 0.419 stays
                // at 41 and is not logged.
                var _intCompare = (int)(__playtime * 100);
                var _intSync = (int)(videoNormTime * 100);
                if (_intCompare != _intSync)
                {
                    log(" ... progress video : " + videoNormTime);
                }
                __playtime = videoNormTime;
                yield return null;
            }

            log("playback.loop ended");
        }
        else
        {
            Debug.LogWarning("can't playback: video not buffering ?");
            Debug.LogWarning("can't playback: video.state=" + vState);
            placeholder.show("video:" + _videoData.UID);

            log("/? no playback, wait for skipping video, playing?" + isVideoPlaying());

            // Without a playable video this waits until something sets videoNormTime to 1, such as
            // doVideoSkip; nothing else here does, so the coroutine can wait forever.
            yield return new WaitUntil(() => videoNormTime >= 1.0f);
        }

        vState = VideoState.end;
        OnPlaybackReachEnd();

        // One frame passes between the end callbacks and freeing memory.
        yield return null;

        clearMemory();
    }

    protected virtual void clearMemory()
    {
        debug.addDyn("video.memory.clear");
        vState = VideoState.none;
    }

    public void cleanUp()
    {
        vState = VideoState.none;

        // Dropping every subscriber here means handlers cannot outlive the video they were
        // attached for.
        onVideoPlaybackEnd = null;
        onVideoPlaybackStart = null;
        onVideoSetup = null;
        onVideoUpdate = null;

        audioLayer?.CleanUp();
    }

    protected void OnPlaybackReachEnd()
    {
        log("playback.end");
        debug.addDyn("playback.end");

        audioLayer?.PlaybackEnd();

        stopVideoPlayer();

        deactivate();

        onVideoPlaybackEnd?.Invoke();
    }

    protected void hide()
    {
        log("video.hide");
        setVisible(false);
        debug.hide();
    }
    protected void show()
    {
        log("video.show");
        setVisible(true);
    }

    protected bool isVisible()
    {
        // With no surface assigned the player counts as visible.
        return rawCarry == null || rawCarry.enabled;
    }
    protected virtual void setVisible(bool visible)
    {
        if (rawCarry != null)
        {
            rawCarry.enabled = visible;
        }
        debug.addDyn("set visibility :" + visible);
    }

    public void queryStop()
    {
        stopVideoPlayer();
    }


    /// <summary>
    /// fastForward seeks close to the end and lets playback finish normally; otherwise progress is
    /// forced to 1 and the player stopped, which ends the playback loop and also the placeholder
    /// wait.
    /// </summary>
    public void doVideoSkip(bool fastForward)
    {
        log($"video.skip\tffwd?{fastForward}");
        if (fastForward)
        {
            skipForward();
            return;
        }

        videoNormTime = 1.0f;

        //user forced skip
        stopVideoPlayer();
    }

    void skipForward()
    {
        if (IsFail)
        {
            // A failed load has nothing to seek, so the skip is treated as a full skip to release
            // the placeholder wait.
            videoNormTime = 1.0f;
            return;
        }

        var total = this.GetVideoPlaybackLength();
        var time = this.GetVideoPlaybackTime();
        var toEnd = total - time;
        // Example: length 10.0 and time 9.995 give toEnd 0.005, below 0.01, so no seek is done.
        if (toEnd < FFWD_VIDEO_DELTA)
        {
            Debug.LogWarning("can't really skip, already close to end : " + toEnd);
            return;
        }

        var newTimeEnd = total - FFWD_VIDEO_DELTA;
        if (newTimeEnd != time)
        {
            ApplyTimeSkip(newTimeEnd);
        }
    }

    public virtual float getProgression() { return videoNormTime; }

    protected virtual string packVideoData()
    {
        return this.GetType().ToString();
    }

    /// <summary>
    /// False until a player is set up, so the playback loop exits at once if setup is lost.
    /// </summary>
    public virtual bool isVideoPlaying()
    {
        if (!isSetupForPlayback())
        {
            return false;
        }
        return videoNormTime < 1.0f;
    }

    /// <summary>
    /// Progress only moves forward; a smaller value, such as after a loop restart, is ignored.
    /// </summary>
    protected void processNormTime(float newNormTime)
    {
        if (videoNormTime < newNormTime) { videoNormTime = newNormTime; }
    }

    protected void log(string msg, object tar = null)
    {
        if (!isVerbose()) { return; }
        Debug.Log("[video] > " + msg, tar as UnityEngine.Object);
    }
}
