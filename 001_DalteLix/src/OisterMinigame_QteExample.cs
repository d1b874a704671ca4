/*
 * A minimal village QTE minigame. Launch moves the player into place and starts the QTE, and a QTE
 * success sets Done. Stop removes the minigame from TinySelector, triggers the player's called
 * animation and branches to empty win and lose endings. It spawns no tiny and overrides neither
 * InitializeMiniGame nor any phyla method.
 */
using System.Collections;
using UnityEngine;

public class OisterMinigame_QteExample : OisterMinigameVillageQte, ISelectableAbsorb
{
    private bool Done;

    #region Animations

    /// <summary>
    /// Left empty, since this minigame creates nothing that would need restoring.
    /// </summary>
    public override void ReinitializeAnimation() {
        
    }

    #endregion

    #region Routines

    protected override void OnGameLaunch() {
        base.OnGameLaunch();
        StartCoroutine(StartMinigame_routine());
    }

    IEnumerator StartMinigame_routine() {
        Done = false;

        // Queued here and removed again in StopMinigameLogic.
        TinySelector.instance.queueSelection(this, true);
        yield return LanravexController.MovePlayerMerlieThenRotate(playerStartActPos, TicoutOrder.Flip.Right, 0.75f);
        
        LaunchQTE();
    }

    #endregion

    #region Victory/Lose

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

    void StopMinigameLogic() {
        TinySelector.instance.unqueueSelection(this);
        // The called trigger fires on every stop, whether the game was won or lost.
        LanravexController.AnimatePlayerMerlieTrigger("called");

        if(GameWon()) EndingAnimation_WIN();
        else EndingAnimation_LOSE();
    }

    private void EndingAnimation_WIN() {
    }

    private void EndingAnimation_LOSE() {
    }

    #endregion

    #region isABSORB?

    public bool isAbsorb() => true;
    #endregion

    #region ISelectable

    public void onSelected() {}
    public void onUnselected() {}

    public bool IsSelectable() => true;

    #endregion

    #region UTILS
    protected override string getStamp() => "[OisterMinigame Test] ";
    #endregion
}
