/*
 * Fishing minigame built on a sequential QTE with three steps: cast, hook and catch. Launch turns
 * the player to face left, picks a random catch sprite and starts the casting QTE. Each sub-step
 * success drives the player's animator bools and effects through HandlePlayerAnim, while a
 * sub-step failure ends the game. A random bait delay is set each time the QTE controller is
 * subscribed, and one successful catch wins.
 */
using System.Collections;
using fwp.industries.facebook;
using UnityEngine;

public class OisterMinigame_Fishing : OisterMinigameVillageQte,
    ISelectableAbsorb, ISelectable, iTiniesFacebook, IFacebook
{
    [SerializeField] private SpriteRenderer catchSpriteRenderer;
    [SerializeField] private Sprite[] possibleCatchSprites;

    [SerializeField] private ParticleSystem vfxHook;
    [SerializeField] private ParticleSystem vfxCatch;

    /// <summary>
    /// One catch wins, since GameWon compares successfulFished against this value with &gt;=.
    /// </summary>
    private int targetFished = 1;
    protected int successfulFished;
    /// <summary>
    /// Seconds before the fish bites, drawn anew in SubToQteController.
    /// </summary>
    private float delayBeforeFishTakesBait;
    private SequentialQTE sequentialQTE;

    public override void InitializeMiniGame(float resetTime)
    {
        base.InitializeMiniGame(resetTime);
    }

    public override void ReinitializeAnimation()
    { }

    protected override void OnGameLaunch()
    {
        base.OnGameLaunch();
        StartCoroutine(StartMinigame_routine());
    }

    private IEnumerator StartMinigame_routine()
    {
        successfulFished = 0;
        TinySelector.instance.queueSelection(this);
        yield return LanravexController.MovePlayerMerlieThenRotate(playerStartActPos, TicoutOrder.Flip.Left);
        // Random.Range with ints excludes the upper bound, so every sprite can be chosen; the
        // array needs at least one entry.
        catchSpriteRenderer.sprite = possibleCatchSprites[Random.Range(0, possibleCatchSprites.Length)];
        LaunchQTE();
    }

    protected override void LaunchQTE()
    {
        base.LaunchQTE();
        LanravexController.AnimatePlayerMerlieBool("fishingCasting", true);
    }

    protected override void SubToQteController()
    {
        base.SubToQteController();
        sequentialQTE = GetSequentialQTEController();
        sequentialQTE.subSuccess += OnSubQteSuccess;
        sequentialQTE.subFailure += OnSubQteFailure;
        // Float Random.Range gives any delay from 3.5 to 9.5 seconds.
        delayBeforeFishTakesBait = Random.Range(3.5f, 9.5f);
        sequentialQTE.DelayBeforeSubQTE = delayBeforeFishTakesBait;
    }

    protected override bool GameWon() => successfulFished >= targetFished;

    protected override void OnQteSuccess()
    {
        base.OnQteSuccess();
        // Counted after the base call, so anything the base checks during that call still sees the
        // previous count.
        successfulFished++;
    }

    protected void OnSubQteSuccess(int index)
    {
        HandlePlayerAnim(index);
    }

    protected void OnSubQteFailure(int index)
    {
        // Handlers are removed before stopping, so no later sub-step callbacks reach this game.
        // StopMinigameLogic(true) also releases the selection right away.
        sequentialQTE.subSuccess -= OnSubQteSuccess;
        sequentialQTE.subFailure -= OnSubQteFailure;
        StopMinigameLogic(true);
    }

    protected override void OnGameContinue()
    {
        base.OnGameContinue();
        StartCoroutine(LaunchLine());
    }

    private IEnumerator LaunchLine()
    {
        yield return new WaitForSeconds(1f);
        if (!GameWon()) LaunchQTE();
    }

    private Coroutine HandlePlayerAnim(int subQTEIndex)
    {
        return StartCoroutine(HandlePlayerAnim_routine(subQTEIndex));
    }

    private IEnumerator HandlePlayerAnim_routine(int subQTEIndex)
    {
        // Waits to the end of the frame and reads the controller again before changing its delay.
        yield return new WaitForEndOfFrame();
        sequentialQTE = GetSequentialQTEController();
        switch (subQTEIndex)
        {
            case 0:
                // Resets DelayBeforeSubQTE to 0, as cases 1 and 2 also do, then ends the casting
                // pose.
                sequentialQTE.DelayBeforeSubQTE = 0;
                LanravexController.AnimatePlayerMerlieBool("fishingCasting", false);
                LaunchMicroRewardSFX();
                yield return new WaitForSeconds(1.6f);
                yield return new WaitForSeconds(delayBeforeFishTakesBait);
                break;

            case 1:
                sequentialQTE.DelayBeforeSubQTE = 0;
                vfxHook.Play();
                LanravexController.AnimatePlayerMerlieBool("fishingStruggling", true);
                LaunchMicroRewardSFX();
                break;

            case 2:
                vfxHook.Stop();
                vfxCatch.Play();
                sequentialQTE.DelayBeforeSubQTE = 0;
                LanravexController.AnimatePlayerMerlieBool("fishingCatching", true);
                LaunchMediumRewardSFX();
                yield return new WaitForSeconds(4.5f);
                // On a catch the selection is released only after the 4.5-second catch animation;
                // on a failed sub-step, StopMinigameLogic(true) releases it instead.
                TinySelector.instance.unqueueSelection(this);
                break;

            case -1:
                // Raises fishingStopping for one frame while the other three bools are cleared,
                // then lowers it one frame later.
                LanravexController.AnimatePlayerMerlieBool("fishingStopping", true);
                yield return new WaitForEndOfFrame();
                LanravexController.AnimatePlayerMerlieBool("fishingCasting", false);
                LanravexController.AnimatePlayerMerlieBool("fishingStruggling", false);
                LanravexController.AnimatePlayerMerlieBool("fishingCatching", false);
                yield return new WaitForEndOfFrame();
                LanravexController.AnimatePlayerMerlieBool("fishingStopping", false);
                break;
        }
    }

    protected override void OnGameStop()
    {
        base.OnGameStop();
        StopMinigameLogic();
    }

    private void StopMinigameLogic(bool failed = false)
    {
        // Index -1 is the reset case that clears every fishing animator bool.
        HandlePlayerAnim(-1);
        if (failed) TinySelector.instance.unqueueSelection(this);
        vfxHook.Stop();
        vfxCatch.Stop();

        if (GameWon())
            StartCoroutine(EndingAnimation_WIN());
        else
            StartCoroutine(EndingAnimation_LOSE());
    }

    private IEnumerator EndingAnimation_WIN()
    {
        // The total wait is max(resetTime − 1, 0) + 1: resetTime 5 gives 5 s, and resetTime 0.5
        // gives 1 s.
        float timeBeforeReset = resetTime - 1f;
        timeBeforeReset = timeBeforeReset < 0 ? 0 : timeBeforeReset;
        yield return new WaitForSeconds(timeBeforeReset + 1f);
    }

    private IEnumerator EndingAnimation_LOSE()
    {
        yield return new WaitForSeconds(1);
    }

    public bool isAbsorb() => true;
    public void onSelected()
    { }
    public void onUnselected()
    { }
    public bool IsSelectable() => true;
    protected override string getStamp() => "[OisterMinigame Fishing] ";
}
