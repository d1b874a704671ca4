/*
 * Shows timed subtitle lines over an animatic video, then an optional closing overflow line with
 * audio. prepSubtitle must run before playback to load the subtitle file for the animatic's uid.
 * The video events then show, update and hide the text. When the video ends, an animatic with
 * overflow starts a coroutine that waits for a selection and the fade transitions, plays the
 * overflow clip and shows its localized line. Meanwhile it queues itself as a selection absorber
 * to hold input for part of the clip. cleanup finally clears all state.
 */
using System.Collections;
using fwp.localizator.subtitles;
using DalteLix.Fader;
using UnityEngine;
using TMPro;

public class UiSubtitle : TinyObjectUiCanvas, ISelectableAbsorb
{
    #region inspector
    [SerializeField] private TextMeshProUGUI label;

    /// <summary>
    /// Fraction of the overflow elapsed: 3 s into a 6 s clip gives 0.5; before any start the length
    /// is zero, so the float division gives Infinity or NaN rather than throwing.
    /// </summary>
    public float OverflowNormalized => overflow.Normalized;
    #endregion

    private LocalizationSubtitleFile subtitle;
    /// <summary>
    /// Overflow is a mutable struct held in a field, so start() updates this field in place.
    /// </summary>
    private Overflow overflow;

    [SerializeField][ReadOnly] private DataAnimatic animatic;

    #region editor-lifecycle
    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.Video;
    }
    protected override void setupInternal()
    {
        base.setupInternal();
        hideCartouche();
    }

    public void prepSubtitle(DataAnimatic animatic)
    {
        if (animatic == null)
        {
            Debug.LogError(" /! cant: no animatic given to setup");
            return;
        }

        wipe();

        this.animatic = animatic;
        subtitle = new LocalizationSubtitleFile(animatic.AnimaticUid, isVerbose());
        // An invalid file is dropped to null, so later video events treat the animatic as having
        // no subtitles.
        if (!subtitle.IsValid) subtitle = null;
    }
    #endregion

    #region chrono engine
    private void hideCartouche()
    {
        if (group == null) return;

        group.alpha = 0f;
    }

    private void showCartouche()
    {
        if (group == null) return;

        group.alpha = 1f;
    }

    /// <summary>
    /// parses the subtitle line and displays it
    /// </summary>
    /// <param name="line">line to display below the screen</param>
    private void setLine(string line)
    {
        // Null is normalised to an empty string before parsing.
        if (string.IsNullOrEmpty(line)) line = string.Empty;

        line = DialogTextParser.parseLine(line);

        if (label != null)
        {
            label.SetText(line);
            // The label is disabled whenever the parsed text is empty, including lines the parser
            // reduces to nothing.
            label.enabled = label.text.Length > 0;
        }
    }

    #region reactors 
    public void event_videoStarted()
    {
        hideCartouche();
        wipe();

        //no given sub for this animatic ?
        if (subtitle == null)
        {
            // Without subtitles the whole canvas is hidden for this video.
            hide();
            return;
        }

        //no valid sub for this animatic ?
        if (!subtitle.IsValid)
        {
            hide();
            return;
        }

        // we have a valid subtitle file
        show();
        showCartouche();
    }

    public void event_videoUpdate(double timecode)
    {
        if (subtitle == null)
            return;

        if (subtitle.IsValid)
        {
            // An empty result hides only the cartouche; the label keeps its last text until a new
            // line or a wipe.
            string newLine = subtitle.extractLine(timecode);

            if (!string.IsNullOrEmpty(newLine))
            {
                setLine(newLine);
                showCartouche();
            }
            else
            {
                hideCartouche();
            }
        }
    }

    public void event_videoEnded()
    {
        // The canvas is hidden and wiped before deciding between the overflow sequence and
        // cleanup.
        hide();
        wipe();

        if (animatic != null && animatic.HasOverflow)
            playOverflow();
        else
            cleanup();
    }

    #endregion

    public void wipe()
    {
        label?.SetText(string.Empty);
    }
    #endregion

    #region overflow logic
    private void playOverflow()
    {
        if (animatic == null)
        {
            Debug.LogError("no animatic given for overflow ?");
            return;
        }

        hideCartouche();
        wipe();
        show();

        // Stopping existing coroutines keeps a single overflow sequence running at a time.
        StopAllCoroutines();
        StartCoroutine(execOverflow());
    }

    private IEnumerator execOverflow()
    {
        // Sequence: wait 1 s, wait for a selector with a selection, queue as absorber, wait until
        // the circle fade screen is empty and the fader transparent, then play.
        yield return new WaitForSeconds(1f);

        yield return new WaitUntil(() => TinySelector.instance != null);
        yield return new WaitUntil(() => TinySelector.instance != null && TinySelector.instance.HasTinySelection);

        TinySelector.instance.queueSelection(this);

        //wait for blackout
        yield return new WaitUntil(() => CircleFadeTransition.instance.IsEmptyScreen);
        yield return new WaitUntil(() => Fader.instance.IsTransparent);

        //prepare loop
        if (UnityAudioPlayer.aPlayer == null)
            overflow.start(5f);
        else
        {
            //launch overflow
            UnityAudioPlayer.aPlayer.PrepAudio(null, animatic.overflowClip);
            // PlaybackStart's return value becomes the overflow length; without an audio player a
            // fixed 5 s length is used.
            overflow.start(UnityAudioPlayer.aPlayer.PlaybackStart());
        }

        setLine(TiniesLocalizationQuery.extractLocalization(animatic.OverflowUid));

        //add show
        showCartouche();

        TinySelector.instance.queueSelection(this);

        // Input stays held for 66% of the length, at least 2 s: a 9 s clip holds 5.94 s, a 2 s
        // clip 1.32 s raised to 2.
        float rp = overflow.Length * Overflow.overflowNoMoveRatio;
        rp = Mathf.Max(rp, 2f); //min 2s
        yield return new WaitForSeconds(rp);
        TinySelector.instance.unqueueSelection(this);

        //endless input lock when app look back -> do some check
        if (UnityAudioPlayer.aPlayer != null && UnityAudioPlayer.aPlayer.IsPlaying())
        {
            // wait for player to end
            yield return new WaitUntil(() => !UnityAudioPlayer.aPlayer.IsPlaying());
        }
        else
        {
            // Without playing audio the sequence waits a fixed 5 s before cleanup.
            yield return new WaitForSeconds(5f);
        }


        cleanup();
    }

    public struct Overflow
    {
        public const float overflowNoMoveRatio = .66f;
        private float overflowLength;
        private float time;

        public float Length => overflowLength;

        public void start(float len)
        {
            overflowLength = len;
            time = Time.time;
        }

        public float Normalized => (Time.time - time) / overflowLength;
    }

    /// <summary>
    /// True as soon as an animatic with overflow is set, including during the video itself, until
    /// cleanup clears the animatic.
    /// </summary>
    public bool IsPlayingOverflow
    {
        get
        {
            if (animatic == null)
                return false;

            return animatic.HasOverflow;
        }
    }

    public bool IsOverflowLockingInput
    {
        get
        {
            if (TinySelector.instance == null)
                return false;

            // Input counts as locked while the selector's absorbers include this object.
            return TinySelector.instance.Absorbs.Has(this);
        }
    }
    #endregion

    public void cleanup()
    {
        hideCartouche();
        // Clearing the animatic and subtitle means the next video needs prepSubtitle again.
        animatic = null;
        subtitle = null;
        hide();
    }

    #region state (debug)
    protected override string getStamp()
    {
        return base.getStamp() + "[SST] ";
    }

    public override string stringify()
    {
        return base.stringify()
            + stringifyFormatStatus((animatic != null),"animatic set")
            + stringifyFormatStatus(IsPlayingOverflow,"overflow-ing")
            + stringifyFormatStatus(IsOverflowLockingInput,"lock-ing inputs");
    }
    #endregion

    #region facebook :: selectable absorb
    /// <summary>
    /// As an absorber it is always selectable, and its selection callbacks do nothing.
    /// </summary>
    public bool isAbsorb()
    {
        return true;
    }

    public void onSelected()
    {
    }

    public void onUnselected()
    {
    }

    public bool IsSelectable()
    {
        return true;
    }
    #endregion
}
