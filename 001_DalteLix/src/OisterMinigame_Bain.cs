/*
 * Runs a quick-time-event minigame in which the player cleans a dirty tiny, MerlieToCreate.A.
 * Initialization spawns A, marks it dirty and shows the start phyla. Launch moves the player into
 * place, starts the shaking animation and the sleep particles, and opens the QTE. Stop removes the
 * minigame from TinySelector and stops the particles and the shaking. After a win, a timed
 * cleaning sequence follows. Done, cleared at launch and set by OnQteSuccess, decides which ending
 * runs.
 */
using System.Collections;
using DalteLix.Phyla;
using UnityEngine;

public class OisterMinigame_Bain : OisterMinigameVillageQte, ISelectableAbsorb
{
    [Header("WakeUp Common")]
    [SerializeField] private PhylaBubble phylaOnStart;
    [SerializeField] private PhylaBubble phylaOnVictory;

    /// <summary>
    /// sleepVFX runs only between launch and stop, while cleaningVFX and cleanedVFX play only
    /// during the win ending.
    /// </summary>
    [SerializeField] private ParticleSystem sleepVFX;
    [SerializeField] private ParticleSystem cleaningVFX;
    [SerializeField] private ParticleSystem cleanedVFX;

    /// <summary>
    /// False from each launch until OnQteSuccess, so a stop without a QTE success takes the lose
    /// branch.
    /// </summary>
    private bool Done;


    #region Animations

    public override void InitializeMiniGame(float resetTime) {
        base.InitializeMiniGame(resetTime);

        // DirtyMerlie and the start phyla wait for the creation callback, because tiny A must
        // exist before they are applied.
        LanravexController.Create1Merlie(new MerlieCreatorTemplate(MerlieToCreate.A, overrideFlip:true, 
            animToPlay:""), 
            () => {
                LanravexController.DirtyMerlie(MerlieToCreate.A);
                LanravexController.ExpressPhyla(MerlieToCreate.A, phylaOnStart);
            });
    }

    /// <summary>
    /// Resets only A's animation. It neither makes A dirty again nor shows the start phyla again.
    /// </summary>
    public override void ReinitializeAnimation() {
        LanravexController.Animate1Merlie(MerlieToCreate.A, "");
    }

    /// <summary>
    /// Called by CareActivity_Bain.Freeze to stop A's phyla.
    /// </summary>
    public virtual void FreezePhyla() {
        LanravexController.StopExpressPhyla(MerlieToCreate.A);
    }

    /// <summary>
    /// Throws if no particle system is assigned in the inspector.
    /// </summary>
    private void SleepVFX(bool value) {
        if(value) sleepVFX.Play();
        else sleepVFX.Stop();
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
        // The player faces right and moves for 0.75 seconds before the shaking, the particles and
        // the QTE begin.
        yield return LanravexController.MovePlayerMerlieThenRotate(playerStartActPos, TicoutOrder.Flip.Right, 0.75f);
        LanravexController.AnimatePlayerMerlieBool("shaking", true);
        SleepVFX(true);
        
        LaunchQTE();
    }


    #endregion

    #region Victory / Lose

    protected override bool GameWon() => Done;

    protected override void OnQteSuccess() {
        Done = true;
        base.OnQteSuccess();
    }

    protected override void OnGameStop() {
        base.OnGameStop();
        StopMinigameLogic();
    }

    /// <summary>
    /// Cleanup runs on every stop: the selection is removed, the particles stop and the shaking
    /// ends before the ending is chosen.
    /// </summary>
    void StopMinigameLogic() {
        TinySelector.instance.unqueueSelection(this);
        SleepVFX(false);
        LanravexController.AnimatePlayerMerlieBool("shaking", false);

        if(GameWon()) StartCoroutine(EndingAnimation_WIN());
        else EndingAnimation_LOSE();
    }

    /// <summary>
    /// Timeline from the stop: the cleaning particles start at 0 s, A is cleaned at 1.5 s and plays
    /// called at 2.25 s. At 2.75 s A applauds, the victory phyla shows for a duration of 1.4 and
    /// the cleaned particles play.
    /// </summary>
    private IEnumerator EndingAnimation_WIN() {
        LanravexController.AnimatePlayerMerlieTrigger("called");
        LanravexController.StopExpressPhyla(MerlieToCreate.A);
        cleaningVFX.Play();
        yield return new WaitForSeconds(1.50f);
        LanravexController.CleanMerlie(MerlieToCreate.A);
        yield return new WaitForSeconds(0.75f);
        
        LanravexController.Animate1Merlie(MerlieToCreate.A, "called");

        yield return new WaitForSeconds(0.5f);
        
        LanravexController.Animate1Merlie(MerlieToCreate.A, "applauding");
        LanravexController.ExpressPhyla(MerlieToCreate.A, phylaOnVictory, 1.4f);
        cleanedVFX.Play();
    }

    /// <summary>
    /// Nothing runs on a loss, so A keeps the dirty state it was given at initialization.
    /// </summary>
    private void EndingAnimation_LOSE() {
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
    protected override string getStamp() => "[Oister Bain] ";
    #endregion
}
