/*
 * Runs a quick-time-event minigame around one tiny, MerlieToCreate.A. Initialization spawns A with
 * closed eyes and the sad phyla. Launch walks the player into place and starts the QTE, and stop
 * plays a win or lose ending. Each successful QTE step plays a small reward sound, and a failed
 * step unsubscribes both step handlers. Done is cleared at launch and set only in OnQteSuccess; it
 * is what GameWon reports when the stop logic picks the ending. While the game runs, the minigame
 * stays queued in TinySelector.
 */
using System.Collections;
using DalteLix.Phyla;
using UnityEngine;

public class OisterMinigame_BackPainTiny : OisterMinigameVillageQte, ISelectableAbsorb
{
    [Header("SadTiny Common")]
    private SequentialQTE sequentialQTE;
    /// <summary>
    /// Read as [0] and [1] without checks, so the array needs at least two entries or the phyla
    /// calls throw IndexOutOfRangeException.
    /// </summary>
    [SerializeField] private PhylaBubble[] phylas; // 0 is Sad / 1 is Happy

    /// <summary>
    /// False from each launch until OnQteSuccess, so any stop without a QTE success counts as a
    /// loss.
    /// </summary>
    private bool Done;

    public override void InitializeMiniGame(float resetTime) {
        base.InitializeMiniGame(resetTime);

        // SubToQteController subscribes to events on this field, so the field must be set before
        // that override runs or the subscription throws NullReferenceException.
        sequentialQTE = GetSequentialQTEController();

        // The sad phyla is expressed inside the creation callback, which runs once tiny A exists.
        LanravexController.Create1Merlie(new MerlieCreatorTemplate(MerlieToCreate.A, overrideFlip:true, TicoutOrder.Flip.Left, animToPlay:"override_eyes_close"), () => {
            LanravexController.ExpressPhyla(MerlieToCreate.A, phylas[0], duration:0f);
        });
    }

    /// <summary>
    /// Returns A to its initial look, closed eyes and the sad phyla, without spawning it again.
    /// </summary>
    public override void ReinitializeAnimation() {
        LanravexController.Animate1Merlie(MerlieToCreate.A, "override_eyes_close");
        LanravexController.ExpressPhyla(MerlieToCreate.A, phylas[0], duration:0f);
    }

    /// <summary>
    /// Called by CareActivity_BackPainTiny.Freeze; it only stops A's phyla.
    /// </summary>
    public virtual void FreezePhyla() {
        LanravexController.StopExpressPhyla(MerlieToCreate.A);
    }

    #region Routines

    protected override void OnGameLaunch() {
        base.OnGameLaunch();
        StartCoroutine(StartMinigame_routine());
    }

    /// <summary>
    /// LaunchQTE runs only after the 0.75-second move and left turn have finished. The sad phyla is
    /// hidden while the QTE runs.
    /// </summary>
    IEnumerator StartMinigame_routine() {
        Done = false;

        // Queued here and removed in StopMinigameLogic, so each launch is paired with one unqueue
        // on stop.
        TinySelector.instance.queueSelection(this, true);
        yield return LanravexController.MovePlayerMerlieThenRotate(playerStartActPos, TicoutOrder.Flip.Left, 0.75f);
        LanravexController.AnimatePlayerMerlieBool("resurrecting", true);
        LanravexController.StopExpressPhyla(MerlieToCreate.A);

        LaunchQTE();
    }

    #endregion

    #region QTE

    protected override void SubToQteController() {
        base.SubToQteController();
        sequentialQTE.subSuccess += OnSubQteSuccess;
        sequentialQTE.subFailure += OnSubQteFailure;
    }

    protected void OnSubQteSuccess(int index) {
        LaunchMicroRewardSFX();
    }

    /// <summary>
    /// After a failed step both handlers are removed, so later successful steps play no reward
    /// sound until SubToQteController subscribes them again.
    /// </summary>
    protected void OnSubQteFailure(int index) {
        sequentialQTE.subSuccess -= OnSubQteSuccess;
        sequentialQTE.subFailure -= OnSubQteFailure;
    }

    #endregion

    #region Victory / Lose

    protected override bool GameWon() => Done;

    /// <summary>
    /// Done is set before the base call so that GameWon already reports true if the base handler
    /// goes on to stop the game.
    /// </summary>
    protected override void OnQteSuccess() {
        Done = true;
        base.OnQteSuccess();
    }

    /// <summary>
    /// The base stop runs first, followed by the selection and animation cleanup.
    /// </summary>
    protected override void OnGameStop() {
        base.OnGameStop();
        StopMinigameLogic();
    }

    void StopMinigameLogic() {
        TinySelector.instance.unqueueSelection(this);
        LanravexController.AnimatePlayerMerlieBool("resurrecting", false);

        // The win ending runs as a coroutine because it waits resetTime seconds, while the lose
        // ending completes at once.
        if(GameWon()) StartCoroutine(EndingAnimation_WIN());
        else EndingAnimation_LOSE();
    }

    /// <summary>
    /// Shows the happy phyla for a duration of 2.0, switches override_eyes_close off and starts
    /// applauding. After resetTime seconds the applause stops; for example, with resetTime 3 it
    /// stops 3 seconds after the stop.
    /// </summary>
    private IEnumerator EndingAnimation_WIN() {
        LanravexController.AnimatePlayerMerlieTrigger("called");
        LanravexController.ExpressPhyla(MerlieToCreate.A, phylas[1], 2.0f);
        LanravexController.Animate1Merlie(MerlieToCreate.A, "override_eyes_close", false);
        LanravexController.Animate1Merlie(MerlieToCreate.A, "applauding", true);

        yield return new WaitForSeconds(resetTime);

        LanravexController.Animate1Merlie(MerlieToCreate.A, "applauding", false);
    }

    /// <summary>
    /// Puts the sad phyla back on A.
    /// </summary>
    private void EndingAnimation_LOSE() {
        LanravexController.ExpressPhyla(MerlieToCreate.A, phylas[0], 0f);
    }


    #endregion

    #region isABSORB?

    /// <summary>
    /// The minigame always absorbs and is always selectable, and its selection callbacks do
    /// nothing.
    /// </summary>
    public bool isAbsorb() => true;
    #endregion

    #region ISelectable

    public void onSelected() {}
    public void onUnselected() {}

    public bool IsSelectable() => true;

    #endregion

    #region UTILS
    protected override string getStamp() => "[Oister SadTiny] ";

    #endregion
}
