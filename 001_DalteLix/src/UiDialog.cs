/*
 * Shows one dialog line at a time with a typewriter effect. PlayDialogLine checks the line, the
 * talker's signature, the UID and the localized text, picks a background, shows the canvas, starts
 * revealing letters and plays the chalk emitter. While typing, optiUpdate ticks reveal characters
 * until the whole text is visible, and then the skip button appears. Skip input is handled in two
 * stages: the first press finishes the typing and the second press notifies
 * lineWritingFinishedListeners. clean drops the listeners, hides the canvas and leaves the
 * selector queue.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UiDialog : TinyObjectUiCanvas, ISelectableAbsorb
{
    [Serializable]
    public struct DialogSpeaker
    {
        public GameObject                  speakerNameContainer;
        public TextMeshProUGUI             speakerNameText;
        public Image                       speakerPicture;
        public DalteLix.Phyla.PhylaBubble bubble;
    }

    public TextMeshProUGUI   dialogText;
    public Image             dialogBackground;
    public DialogUiBackgrounds biomeBackgrounds;
    [HeaderAttribute("dialog")] public float delayBetweenLetters = 0.05f;

    public UIComponentControllerInput skipButton;

    public DialogSpeaker mainSpeaker;
    public DialogSpeaker otherSpeaker;

    /// <summary>
    /// Invoked with false on a normal skip once typing is done, and with true on the debug hard
    /// skip. Set to null by clean.
    /// </summary>
    public System.Action<bool> lineWritingFinishedListeners;

    private bool  animating;
    /// <summary>
    /// Time left over below one letter's delay, carried from frame to frame so the reveal rate does
    /// not depend on frame rate.
    /// </summary>
    private float elapsedTime = 0;

    /// <summary>
    /// Returns false when no dialog is active; otherwise it returns the active dialog's own
    /// input-interrupt flag.
    /// </summary>
    public virtual bool isAbsorb()
    {
        var active = TiniesDialogMgr.Instance.getActiveDialog();
        return active == null ? false : active.isInterruptingInputs();
    }

    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.IsToggled(TerbositySection.dialogs);
    }

    protected override void applyVisiblity(bool visible)
    {
        base.applyVisiblity(visible);
        if (visible)
        {
            skipButton?.AppearInstantly();
        }
    }

    /// <summary>
    /// Each failed check logs an error and returns null without showing anything. On success it
    /// returns this.
    /// </summary>
    public UiDialog PlayDialogLine(DataTiniesDialogLine line)
    {
        if (line == null)
        {
            Debug.LogError("dialog.play: no line given ?");
            return null;
        }

        var sui = SignatureTiny.GetDataBySub(line.talker);
        if (sui == null)
        {
            Debug.LogError("Dialog > no signature for line.talker: " + line.talker);
            return null;
        }

        if (sui.getUiData() == null)
        {
            Debug.LogError("no signature from " + line.talker);
            return null;
        }

        if (string.IsNullOrEmpty(line.uid))
        {
            Debug.LogError("given line has empty/null UID ? " + line);
            return null;
        }

        var loca = TiniesLocalizationQuery.extractLocalization(line.uid);
        if (string.IsNullOrEmpty(loca))
        {
            Debug.LogError("empty/null loca for uid : " + line.uid);
            return null;
        }

        // While the village is focused, the none background is used instead of the talker's biome.
        if (MiomesStreamer.isVillageFocused())
        {
            setupBiomeBackground(TinyBiome.none);
        }
        else
        {
            setupBiomeBackground(sui.biome);
        }

        show();
        StartShowTextAnim(loca);

        // The emitter is keyed off in ShowTextAnimFinished, or in clean when typing is cut
        // short.
        FmodWrapper.Wrapper.playGlobalEmitter("dialog-chalk");

        return this;
    }


    public void listenInputs(bool active, bool block = false)
    {
        if (active)
        {
            TinySelector.instance.queueSelection(this, true);
        }
        else
        {
            TinySelector.instance.unqueueSelection(this);
        }
    }


    private void setupSpeaker(
        SignatureUi sui, DialogSpeaker speaker)
    {
        SetSpeakerName(sui.DisplayNameLocalized, mainSpeaker.speakerNameContainer, mainSpeaker.speakerNameText);
        mainSpeaker.speakerPicture.sprite = sui.getDefaultIcon();
    }

    /// <summary>
    /// A null or empty name hides the container and leaves the old text in place.
    /// </summary>
    private void SetSpeakerName(string name, GameObject container, TextMeshProUGUI text)
    {
        if (name == null || name == "")
        {
            container.SetActive(false);
            return;
        }

        container.SetActive(true);
        text.text = name;
    }

    public void setupBiomeBackground(TinyBiome biomeEnum)
    {
        dialogBackground.sprite = biomeBackgrounds.GetBackground(biomeEnum);
    }

    protected override void optiUpdate()
    {
        base.optiUpdate();
        if (animating) MakeAnimationProgress();
    }

    private void StartShowTextAnim(string text)
    {
        // Text that starts with "[" is shown as it is; any other text goes through
        // DialogTextParser first.
        var should_parse_toll = !text.StartsWith("[");
        var parsedText        = text;
        if (should_parse_toll)
        {
            parsedText = DialogTextParser.parseLine(text);
        }

        dialogText.text = parsedText;
        // Zero visible characters hides the whole text until the ticks reveal it.
        dialogText.maxVisibleCharacters = 0;
        elapsedTime = 0;
        animating = true;
        skipButton.gameObject.SetActive(false);
        // Registers for optiUpdate ticks, which drive MakeAnimationProgress until
        // ShowTextAnimFinished opts out.
        optin_update(1);
    }

    private void MakeAnimationProgress()
    {
        elapsedTime += Time.deltaTime;

        // Example: with a delay of 0.05 and a 0.12 s frame, two letters are revealed and 0.02 is
        // carried into the next frame.
        while (elapsedTime >= delayBetweenLetters)
        {
            elapsedTime -= delayBetweenLetters;
            dialogText.maxVisibleCharacters++;
        }

        if (dialogText.maxVisibleCharacters >= dialogText.text.Length)
        {
            ShowTextAnimFinished();
        }
    }

    private void ShowTextAnimFinished()
    {
        // Stops the chalk sound started in PlayDialogLine, stops the ticks and brings the skip
        // button back.
        FmodWrapper.Wrapper.keyOffSpecificEmitter("dialog-chalk");

        animating = false;
        optout_update();
        skipButton.gameObject.SetActive(true);
    }

    private void FastForwardAnimation()
    {
        dialogText.maxVisibleCharacters = dialogText.text.Length;
        ShowTextAnimFinished();
    }

    /// <summary>
    /// While typing, a skip reveals all the text; after typing, it tells the listeners the line is
    /// done.
    /// </summary>
    private void OnSkipButtonPressed()
    {
        if (animating)
        {
            FastForwardAnimation();
        }
        else
        {
            lineWritingFinishedListeners?.Invoke(false);
        }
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

    public bool onButton(InputButtons type, bool status)
    {
        // Calls with status true are ignored and reported as unhandled, so only the other state of
        // a button acts.
        if (status)
        {
            return false;
        }

        if (skipButton.matchInput(type))
        {
            OnSkipButtonPressed();
            return true;
        }

        // In debug builds, PAD_NORTH invokes the listeners with true at once, even in the middle
        // of typing.
        if (TiniesStatics.IsDebug == true && type == InputButtons.PAD_NORTH)
        {
            Debug.LogWarning("debug HARD SKIP, using PAD NORTH");
            lineWritingFinishedListeners?.Invoke(true);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Listeners are dropped first so nothing fires while hiding; the chalk emitter is keyed off if
    /// typing is still running.
    /// </summary>
    public void clean()
    {
        lineWritingFinishedListeners = null;
        optout_update();
        if (animating)
        {
            FmodWrapper.Wrapper.keyOffSpecificEmitter("dialog-chalk");
            animating = false;
        }

        hide();
        // Removes this dialog from the selector queue that listenInputs(true) added it to.
        listenInputs(false);
    }
}
