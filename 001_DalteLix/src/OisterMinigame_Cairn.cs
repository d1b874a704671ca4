/*
 * Runs the cairn-stacking minigame: each QTE success reveals and animates the next rock in
 * rocksAnimotion, and the game is won once targetRocks rocks are placed. OnGameLaunch walks the
 * player into place and starts the first QTE. Each OnGameContinue places a rock, waits one second,
 * counts it and relaunches the QTE until GameWon holds. On stop, a win plays a resurrect sequence
 * timed from resetTime before the rocks fall, while a loss drops the rocks at once.
 */
using System.Collections;
using DalteLix.Animotion;
using UnityEngine;

public class OisterMinigame_Cairn : OisterMinigameVillageQte, ISelectableAbsorb, ISelectable, iTiniesFacebook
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

    [SerializeField]
    private int targetRocks = 5;

    [Header("Victory Condition")]

    [SerializeField, ReadOnly]
    private int successfulRocks;

    public override void InitializeMiniGame(float resetTime)
    {
        base.InitializeMiniGame(resetTime);

        LanravexController.Create1Merlie(new MerlieCreatorTemplate()
        {
            merlie = MerlieToCreate.A,
            flip = TicoutOrder.Flip.Left,
            animToPlay = "cairning"
        },
        () =>
        { });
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
        // The count is cleared before the walk, so PlaceRock starts again from rock 0 on every
        // run.
        successfulRocks = 0;
        TinySelector.instance.queueSelection(this, true);
        yield return LanravexController.MovePlayerMerlieThenRotate(playerStartActPos, TicoutOrder.Flip.Right);
        LanravexController.AnimatePlayerMerlieBool("cairning", true);
        LaunchQTE();
    }

    protected override bool GameWon()
    {
        return successfulRocks >= targetRocks;
    }

    protected override void OnQteSuccess()
    {
        base.OnQteSuccess();
    }

    protected override void OnGameContinue()
    {
        base.OnGameContinue();
        StartCoroutine(PlaceRock());
    }

    private IEnumerator PlaceRock()
    {
        // The rock at the current count is shown before the count rises; with targetRocks 5, the
        // fifth call shows index 4, raises the count to 5 and launches no further QTE.
        rocksAnimotion[successfulRocks].gameObject.SetActive(true);
        rocksAnimotion[successfulRocks].Play();
        FmodWrapper.Wrapper.playEmitterSFX(placeRockSFX, name + " success");
        yield return new WaitForSeconds(1f);

        successfulRocks++;
        if (!GameWon())
        {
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
        // Selection and the cairning animation are released before branching, so both endings
        // start from the same state.
        TinySelector.instance.unqueueSelection(this);
        LanravexController.AnimatePlayerMerlieBool("cairning", false);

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
        LanravexController.AnimatePlayerMerlieTrigger("called");
        LanravexController.Animate1Merlie(MerlieToCreate.A, "cairning", false);
        LanravexController.Animate1Merlie(MerlieToCreate.A, "resurrecting", true);

        // One second is left for the fall at the end, so the sequence lasts resetTime: a resetTime
        // of 4 gives 3 s of resurrecting plus 1 s; values below 1 clamp to 0.
        float timeRemainder = resetTime - 1f;
        timeRemainder = timeRemainder < 0f ? 0f : timeRemainder;
        yield return new WaitForSeconds(timeRemainder);

        LanravexController.Animate1Merlie(MerlieToCreate.A, "resurrecting", false);
        LanravexController.Animate1Merlie(MerlieToCreate.A, "call");
        FallRocks();
        yield return new WaitForSeconds(1f);
        LanravexController.Animate1Merlie(MerlieToCreate.A, "cairning", true);
    }

    private void EndingAnimation_LOSE()
    {
        FallRocks();
    }

    private void FallRocks()
    {
        failVFX.Play();
        FmodWrapper.Wrapper.playEmitterSFX(fallRockSFX, name + " fail");

        // Every rock is reset and hidden on a win as well as a loss, so the next run starts from
        // an empty cairn.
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
        return "[OisterMinigame Cairn] ";
    }
}
