/*
 * Runs a quick-time-event minigame in which the player wakes a sleeping tiny, MerlieToCreate.A.
 * Initialization spawns A sleeping. Launch moves the player to face right, starts the shaking
 * animation and opens the QTE. Stop ends the shaking and removes the minigame from TinySelector.
 * If a QTE success set Done, A stops sleeping and plays beakering one second later. DematNPC lets
 * CareActivity_WakeUp despawn A.
 */
using System.Collections;
using DalteLix.Phyla;
using UnityEngine;

public class OisterMinigame_WakeUp : OisterMinigameVillageQte, ISelectableAbsorb
{
    [Header("WakeUp Common")]
    [SerializeField] private PhylaBubble phylaOnVictory;

    /// <summary>
    /// False from each launch until OnQteSuccess, so a stop without a QTE success takes the lose
    /// branch.
    /// </summary>
    private bool Done;

    #region Animations

    public override void InitializeMiniGame(float resetTime) {
        base.InitializeMiniGame(resetTime);

        // The creation callback is empty, so no phyla is shown at the start.
        LanravexController.Create1Merlie(new MerlieCreatorTemplate(MerlieToCreate.A, overrideFlip:true, 
            animToPlay:"sleeping"), 
            () => {
            });
    }

    /// <summary>
    /// Returns A to sleeping after a round, the same animation it was spawned with.
    /// </summary>
    public override void ReinitializeAnimation() {
        LanravexController.Animate1Merlie(MerlieToCreate.A, "sleeping");
    }

    #endregion

    #region Routines

    protected override void OnGameLaunch() {
        base.OnGameLaunch();
        StartCoroutine(StartMinigame_routine());
    }

    IEnumerator StartMinigame_routine() {
        Done = false;

        TinySelector.instance.queueSelection(this, true);
        yield return LanravexController.MovePlayerMerlieThenRotate(playerStartActPos, TicoutOrder.Flip.Right, 0.75f);
        LanravexController.AnimatePlayerMerlieBool("shaking", true);

        LaunchQTE();
    }

    #endregion

    #region Victory / Lose

    protected override bool GameWon() => Done;

    protected override void OnQteSuccess() {
        // Done is set before the base call so that GameWon is already true during it.
        Done = true;
        base.OnQteSuccess();
    }

    protected override void OnGameStop() {
        base.OnGameStop();
        StopMinigameLogic();
    }

    void StopMinigameLogic() {
        TinySelector.instance.unqueueSelection(this);
        LanravexController.AnimatePlayerMerlieBool("shaking", false);

        if(GameWon()) StartCoroutine(EndingAnimation_WIN());
        else EndingAnimation_LOSE();
    }

    /// <summary>
    /// The sleeping animation is cleared at once, and beakering starts after a fixed one-second
    /// wait.
    /// </summary>
    private IEnumerator EndingAnimation_WIN() {
        LanravexController.AnimatePlayerMerlieTrigger("called");
        LanravexController.Animate1Merlie(MerlieToCreate.A, "sleeping", false);

        float tempResetTime = resetTime - 1.0f;
        tempResetTime = tempResetTime < 0f ? 0f : tempResetTime;

        yield return new WaitForSeconds(1f);

        LanravexController.Animate1Merlie(MerlieToCreate.A, "beakering");
    }

    /// <summary>
    /// Nothing runs on a loss, so A keeps sleeping.
    /// </summary>
    private void EndingAnimation_LOSE() {
    }

    /// <summary>
    /// Removes A. Within this minigame, only InitializeMiniGame creates it again.
    /// </summary>
    public void DematNPC() {
        LanravexController.Despawn1Merlie(MerlieToCreate.A);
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
    protected override string getStamp() => "[Oister WakeUp] ";

    #endregion
}
