/*
 * Runs a quick-time-event minigame in which the player grabs a sad tiny, MerlieToCreate.A.
 * Initialization spawns A facing left with closed eyes and the sad phyla. Launch moves the player,
 * starts a grabbing animation on both the player and A, hides the phyla and opens the QTE. Stop
 * ends the grabbing on both and removes the minigame from TinySelector. Done, reset at launch and
 * set only on QTE success, then chooses between a timed happy ending and restoring the sad phyla.
 */
using System.Collections;
using DalteLix.Phyla;
using UnityEngine;

public class OisterMinigame_SadTiny : OisterMinigameVillageQte, ISelectableAbsorb
{
    [Header("SadTiny Common")]
    [SerializeField] private PhylaBubble[] phylas; // 0 is Sad / 1 is Happy

    /// <summary>
    /// False from each launch until OnQteSuccess, so a stop without a QTE success is treated as a
    /// loss.
    /// </summary>
    private bool Done;

    public override void InitializeMiniGame(float resetTime) {
        base.InitializeMiniGame(resetTime);

        // The sad phyla is applied in the creation callback, once A exists.
        LanravexController.Create1Merlie(new MerlieCreatorTemplate(MerlieToCreate.A, overrideFlip:true, TicoutOrder.Flip.Left, animToPlay:"override_eyes_close"), () => {
            LanravexController.ExpressPhyla(MerlieToCreate.A, phylas[0], duration:0f);
        });
    }

    /// <summary>
    /// Puts A back in its initial look without spawning it again.
    /// </summary>
    public override void ReinitializeAnimation() {
        LanravexController.Animate1Merlie(MerlieToCreate.A, "override_eyes_close");
        LanravexController.ExpressPhyla(MerlieToCreate.A, phylas[0], duration:0f);
    }

    /// <summary>
    /// Called by CareActivity_SadTiny.Freeze; it only stops A's phyla.
    /// </summary>
    public virtual void FreezePhyla() {
        LanravexController.StopExpressPhyla(MerlieToCreate.A);
    }

    #region Routines

    protected override void OnGameLaunch() {
        base.OnGameLaunch();
        StartCoroutine(StartMinigame_routine());
    }

    IEnumerator StartMinigame_routine() {
        Done = false;

        TinySelector.instance.queueSelection(this, true);
        // The player turns to Flip.Right, while A was created with Flip.Left.
        yield return LanravexController.MovePlayerMerlieThenRotate(playerStartActPos, TicoutOrder.Flip.Right, 0.75f);
        LanravexController.AnimatePlayerMerlieBool("grabbing", true);
        LanravexController.Animate1Merlie(MerlieToCreate.A, "grabbing", true);
        // The phyla stays hidden while the QTE runs, and both endings express a phyla again.
        LanravexController.StopExpressPhyla(MerlieToCreate.A);

        LaunchQTE();
    }

    #endregion

    #region Victory / Lose

    protected override bool GameWon() => Done;

    /// <summary>
    /// Done is set before the base call so that GameWon is already true during it.
    /// </summary>
    protected override void OnQteSuccess() {
        Done = true;
        base.OnQteSuccess();
    }

    protected override void OnGameStop() {
        base.OnGameStop();
        StopMinigameLogic();
    }

    /// <summary>
    /// Grabbing is turned off on both the player and A before either ending starts.
    /// </summary>
    void StopMinigameLogic() {
        TinySelector.instance.unqueueSelection(this);
        LanravexController.AnimatePlayerMerlieBool("grabbing", false);
        LanravexController.Animate1Merlie(MerlieToCreate.A, "grabbing", false);

        if(GameWon()) StartCoroutine(EndingAnimation_WIN());
        else EndingAnimation_LOSE();
    }

    /// <summary>
    /// Shows the happy phyla with a duration of 2.0, clears override_eyes_close and starts
    /// applauding, then stops the applause after resetTime seconds.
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
    /// Restores the sad phyla on A after a loss.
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
