/*
 * Runs the dance minigame as one SequentialQTE round: merlie A dances with music-note particles
 * while the player joins in, and succeeding at the whole sequence wins. Each sub-step success
 * plays a micro reward, and the first sub failure unsubscribes both sub handlers. On stop, a win
 * runs an applause and phyla sequence fitted to resetTime, after which A returns to resurrecting
 * with notes. A loss only stops the village singing.
 */
using System.Collections;
using DalteLix.Phyla;
using UnityEngine;

public class OisterMinigame_Dance : OisterMinigameVillageQte, ISelectableAbsorb, ISelectable, iTiniesFacebook
{
    SequentialQTE sequentialQTE;
    [Header("Dance Common")]
    [SerializeField] private PhylaBubble phylaOnVictory;
    [SerializeField] private ParticleSystem musicNotesVFX;
    /// <summary>
    /// Cleared at launch and set only by OnQteSuccess; GameWon returns it.
    /// </summary>
    private bool Win = false;

    public override void InitializeMiniGame(float resetTime)
    {
        base.InitializeMiniGame(resetTime);

        sequentialQTE = GetSequentialQTEController();

        LanravexController.Create1Merlie(new MerlieCreatorTemplate()
        {
            merlie = MerlieToCreate.A,
            flip = TicoutOrder.Flip.Left,
            animToPlay = "resurrecting"
        },
        () =>
        {
            // Notes start only once the merlie exists, inside the creation callback.
            NotesVFX(true);
        });
    }

    public override void ReinitializeAnimation()
    {
        LanravexController.Animate1Merlie(MerlieToCreate.A, "resurrecting", true);
        NotesVFX(true);
    }

    private void NotesVFX(bool value)
    {
        if (value)
        {
            musicNotesVFX.Play();
        }
        else
        {
            musicNotesVFX.Stop();
        }
    }

    private void SingSFX(bool value)
    {
        if (value)
        {
            StartVillageSinging();
        }
        else
        {
            StopVillageSinging();
        }
    }


    protected override void OnGameLaunch()
    {
        base.OnGameLaunch();

        StartCoroutine(StartMinigame_routine());
    }

    private IEnumerator StartMinigame_routine()
    {
        Win = false;
        TinySelector.instance.queueSelection(this, true);
        yield return LanravexController.MovePlayerMerlieThenRotate(playerStartActPos, TicoutOrder.Flip.Right);
        LanravexController.AnimatePlayerMerlieBool("resurrecting", true);
        SingSFX(true);
        LaunchQTE();
    }

    protected override void SubToQteController()
    {
        base.SubToQteController();
        sequentialQTE.subSuccess += OnSubQteSuccess;
        sequentialQTE.subFailure += OnSubQteFailure;
    }

    protected void OnSubQteSuccess(int index)
    {
        LaunchMicroRewardSFX();
    }
    protected void OnSubQteFailure(int index)
    {
        // Both handlers are removed on the first sub failure, so later sub-steps in this round
        // give no micro reward.
        sequentialQTE.subSuccess -= OnSubQteSuccess;
        sequentialQTE.subFailure -= OnSubQteFailure;
    }

    protected override bool GameWon()
    {
        return Win;
    }

    protected override void OnQteSuccess()
    {
        // Set before the base handler runs, so GameWon already reports the win there.
        Win = true;
        base.OnQteSuccess();
    }

    protected override void OnGameStop()
    {
        base.OnGameStop();
        StopMinigameLogic();
    }
    private void StopMinigameLogic()
    {
        // Selection and the player animation are released before branching, for either ending.
        TinySelector.instance.unqueueSelection(this);
        LanravexController.AnimatePlayerMerlieBool("resurrecting", false);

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
        NotesVFX(false);
        LanravexController.AnimatePlayerMerlieTrigger("called");
        LanravexController.Animate1Merlie(MerlieToCreate.A, "resurrecting", false);

        // The whole win sequence equals resetTime when resetTime is at least 1.5: a resetTime of
        // 4.5 gives a remainder of 3, so 1 s, then 2 s of applause with a 1 s phyla, 1 s quiet,
        // and 0.5 s before the notes resume.
        float timeRemainder = resetTime - 1.5f;
        timeRemainder = timeRemainder < 0f ? 0f : timeRemainder;
        yield return new WaitForSeconds(1f);

        LanravexController.Animate1Merlie(MerlieToCreate.A, "applauding", true);
        LanravexController.ExpressPhyla(MerlieToCreate.A, phylaOnVictory, timeRemainder / 3f);
        yield return new WaitForSeconds(timeRemainder * 2 / 3f);

        LanravexController.Animate1Merlie(MerlieToCreate.A, "applauding", false);
        SingSFX(false);
        yield return new WaitForSeconds(timeRemainder / 3f);

        LanravexController.Animate1Merlie(MerlieToCreate.A, "resurrecting", true);
        yield return new WaitForSeconds(0.5f);
        NotesVFX(true);
    }

    private void EndingAnimation_LOSE()
    {
        // Notes keep playing after a loss; only the singing stops.
        SingSFX(false);
    }

    #region SelectableAbsorb
    public bool isAbsorb() => true;
    public void onSelected() { }
    public void onUnselected() { }
    public bool IsSelectable() => true;
    #endregion

    protected override string getStamp()
    {
        return "[OisterMinigame Dance] ";
    }
}
