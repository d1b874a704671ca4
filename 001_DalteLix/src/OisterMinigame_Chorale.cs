/*
 * Runs a call-and-response chorale minigame on a SequentialQTE: merlie A plays a note hint for
 * every QTE assigned so far, and the player then repeats the notes. Each continue assigns the next
 * entry of qteList, waits a second, advances qteIndex and replays the longer hint before
 * relaunching, until GameWon holds. Sub-step events drive the singing animations of the player, B
 * and C, and play the reward sound. On stop, the music stops, and a win has A, B and C applaud
 * before selection is released.
 */
using System.Collections;
using DalteLix.Animotion;
using UnityEngine;
using UnityEngine.UI;

public class OisterMinigame_Chorale : OisterMinigameVillageQte, ISelectableAbsorb, ISelectable, iTiniesFacebook
{
    [Header("Cairn Common")]
    [SerializeField]
    private ClipAnimotionController[] rocksAnimotion;

    [Tooltip("VisualFX for Fail to QTE")]
    [SerializeField]
    private ParticleSystem failVFX;

    [Tooltip("Sound for Success to QTE")]
    [SerializeField] private FMODUnity.StudioEventEmitter placeRockSFX;
    [Tooltip("Sound for Fail to QTE")]
    [SerializeField] private FMODUnity.StudioEventEmitter fallRockSFX;


    [SerializeField] Transform clientMerlieFinalPos;
    [SerializeField] Transform[] clientMerlie_StartPos;

    /// <summary>
    /// Counts the qteList entries assigned so far; PlayHint_Routine shows this many notes.
    /// </summary>
    private int qteIndex;
    [SerializeField] ParticleSystem musicVFX;
    /// <summary>
    /// Every entry that PlayHint_Routine reads must be a ButtonPressQTE; otherwise the as-cast
    /// yields null and reading button throws.
    /// </summary>
    [SerializeField] QTE[] qteList;

    [SerializeField] Image notesButtonHint;
    [SerializeField] ClipAnimotionController notesButtonHintAnimotion;
    /// <summary>
    /// Needs four sprites, ordered north, east, south, west, for GetSpriteFromButton.
    /// </summary>
    [SerializeField] Sprite[] notesButtonSprites;

    SequentialQTE sequentialQTE;

    public override void InitializeMiniGame(float resetTime)
    {
        base.InitializeMiniGame(resetTime);

        LanravexController.Create1Merlie(new MerlieCreatorTemplate()
        {
            merlie = MerlieToCreate.A,
            flip = TicoutOrder.Flip.Left,
            animToPlay = ""
        },
        () =>
        { });

        LanravexController.Create1Merlie(new MerlieCreatorTemplate()
        {
            merlie = MerlieToCreate.B,
            flip = TicoutOrder.Flip.Right,
            animToPlay = ""
        },
        () =>
        { });

        LanravexController.Create1Merlie(new MerlieCreatorTemplate()
        {
            merlie = MerlieToCreate.C,
            flip = TicoutOrder.Flip.Right,
            animToPlay = ""
        },
        () =>
        { });


        // Fetched once here and used by the launch routine and the event subscriptions, so
        // InitializeMiniGame must run first.
        sequentialQTE = GetSequentialQTEController();
    }

    public override void ReinitializeAnimation()
    {
        LanravexController.Animate1Merlie(MerlieToCreate.A, "cairning", true);
    }

    protected override void OnGameLaunch()
    {
        base.OnGameLaunch();

        StartCoroutine(StartMinigame_routine());
    }

    private IEnumerator StartMinigame_routine()
    {
        qteIndex = 0;
        // The index and the sequence are reset so that each run begins by assigning qteList[0].
        sequentialQTE.ResetQTEList();

        TinySelector.instance.queueSelection(this, true);
        yield return LanravexController.MovePlayerMerlieThenRotate(playerStartActPos, TicoutOrder.Flip.Right, 2.5f);
        sequentialQTE.AssignQTE(qteList[0]);
        // qteIndex is now 1, so the first hint plays a single note.
        qteIndex++;

        yield return PlayHint_Routine();

        LaunchQTE();
    }

    protected override void SubToQteController()
    {
        base.SubToQteController();
        sequentialQTE.subSuccess += OnSubQteSuccess;
        sequentialQTE.subFailure += OnSubQteFailure;
    }

    protected override bool GameWon()
    {
        // With a qteList.Length of 4, qteIndex reaches 3 after the second continue, and that
        // continue launches no further QTE.
        return qteIndex >= qteList.Length - 1;
    }

    protected override void OnQteSuccess()
    {
        base.OnQteSuccess();
        HandlePlayerAnim(false);
    }
    protected void OnSubQteSuccess(int index)
    {
        HandlePlayerAnim(true);
        LaunchMicroRewardSFX();
    }
    protected void OnSubQteFailure(int index)
    {
        // Both handlers are removed on the first sub failure, so later sub-step events no longer
        // animate or reward until SubToQteController adds them again.
        sequentialQTE.subSuccess -= OnSubQteSuccess;
        sequentialQTE.subFailure -= OnSubQteFailure;

        HandlePlayerAnim(false);
    }

    /// <summary>
    /// Drives the player, B and C together; A is left to PlayHint_Routine.
    /// </summary>
    private void HandlePlayerAnim(bool play)
    {
        if (play)
        {
            musicVFX.Play();
        }
        else
        {
            musicVFX.Stop();
        }

        LanravexController.AnimatePlayerMerlieBool("resurrecting", play);

        LanravexController.Animate1Merlie(MerlieToCreate.B, "resurrecting", play);
        LanravexController.Animate1Merlie(MerlieToCreate.C, "resurrecting", play);
    }

    private IEnumerator PlayHint_Routine()
    {
        musicVFX.Play();
        LanravexController.Animate1Merlie(MerlieToCreate.A, "resurrecting", true);
        // Each note takes 2.6 s (1.8 s shown, then 0.8 s after rewinding), so a three-note hint
        // lasts 7.8 s.
        for (int i = 0; i < qteIndex; i++)
        {
            ButtonPressQTE buttonPressQTE = qteList[i] as ButtonPressQTE;
            notesButtonHintAnimotion.Play();
            notesButtonHint.sprite = GetSpriteFromButton(buttonPressQTE.button);
            yield return new WaitForSeconds(1.8f);
            notesButtonHintAnimotion.Rewind();
            yield return new WaitForSeconds(0.8f);
        }

        LanravexController.Animate1Merlie(MerlieToCreate.A, "resurrecting", false);
        musicVFX.Stop();
    }

    private Sprite GetSpriteFromButton(InputButtons button)
    {
        switch (button)
        {
            case InputButtons.PAD_NORTH:
                return notesButtonSprites[0];
            case InputButtons.PAD_EAST:
                return notesButtonSprites[1];
            case InputButtons.PAD_SOUTH:
                return notesButtonSprites[2];
            case InputButtons.PAD_WEST:
                return notesButtonSprites[3];
            default:
                // Any other button falls back to the north sprite.
                return notesButtonSprites[0];
        }
    }

    protected override void OnGameContinue()
    {
        base.OnGameContinue();
        StartCoroutine(PlaceRock());
    }

    private IEnumerator PlaceRock()
    {
        // Here qteIndex still points at the next unassigned entry; it advances only after the
        // one-second pause.
        sequentialQTE.AssignQTE(qteList[qteIndex]);
        yield return new WaitForSeconds(1f);

        qteIndex++;
        if (!GameWon())
        {
            yield return PlayHint_Routine();
            LaunchQTE();
        }
    }

    protected override void OnGameStop()
    {
        base.OnGameStop();
        StopMinigameLogic();
    }
    private void StopMinigameLogic()
    {
        HandlePlayerAnim(false);

        if (GameWon())
        {
            StartCoroutine(EndingAnimation_WIN());
        }
        else
        {
            EndingAnimation_LOSE();
        }
    }

    private IEnumerator EndingAnimation_WIN()
    {
        LanravexController.Animate1Merlie(MerlieToCreate.A, "resurrecting", false);
        LanravexController.Animate1Merlie(MerlieToCreate.B, "resurrecting", false);
        LanravexController.Animate1Merlie(MerlieToCreate.C, "resurrecting", false);

        // Selection stays queued through the 2.5 s of applause and is released afterward, while a
        // loss releases it at once.
        LanravexController.Animate1Merlie(MerlieToCreate.A, "applauding", true);
        LanravexController.Animate1Merlie(MerlieToCreate.B, "applauding", true);
        LanravexController.Animate1Merlie(MerlieToCreate.C, "applauding", true);

        yield return new WaitForSeconds(2.5f);

        TinySelector.instance.unqueueSelection(this);
    }

    private void EndingAnimation_LOSE()
    {
        TinySelector.instance.unqueueSelection(this);
    }

    private void FallRocks()
    {
        failVFX.Play();
        FmodWrapper.Wrapper.playEmitterSFX(fallRockSFX, name + " fail");

        // Plays the fail effect and sound, then resets and hides each rock.
        foreach (var item in rocksAnimotion)
        {
            item.Reset();
            item.gameObject.SetActive(false);
        }
    }

    #region SelectableAbsorb
    public bool isAbsorb() => true;
    public void onSelected() { }
    public void onUnselected() { }
    public bool IsSelectable() => true;
    #endregion

    protected override string getStamp()
    {
        return "[OisterMinigame Chorale] ";
    }
}
