/*
 * Runs a quick-time-event minigame in which the player frees a stuck tiny. Tiny A shakes with the
 * start phyla, while tiny B plays hit, either upright or rotated 90 degrees depending on
 * StuckVertical. CareActivity_StuckTiny sets StuckVertical before the activity becomes available,
 * and the same flag also picks B's facing and the player's facing at launch. A QTE success sets
 * Done. On stop the minigame leaves TinySelector, and after a win it plays sound and particles,
 * makes both tinies applaud, stands B up, waits, then returns both to the stuck pose.
 * DespawnAllLanravex removes both tinies.
 */
using System.Collections;
using DalteLix.Phyla;
using UnityEngine;

public class OisterMinigame_StuckTiny : OisterMinigameVillageQte, ISelectableAbsorb
{
    [Header("StuckTiny Common")]
    [SerializeField] private ParticleSystem freeTinyVFX;
    [SerializeField] private FMODUnity.StudioEventEmitter freeTinySFX;
    [SerializeField] private PhylaBubble phylaOnStart;

    /// <summary>
    /// Shown read-only in the inspector and written through StuckVertical by the care activity.
    /// </summary>
    [ReadOnly][SerializeField] private bool stuckVertical = true;
    public bool StuckVertical { get => stuckVertical; set => stuckVertical = value; }

    /// <summary>
    /// False from each launch until OnQteSuccess, so a stop without a QTE success takes the lose
    /// branch.
    /// </summary>
    private bool Done;

    #region Animations

    public override void InitializeMiniGame(float resetTime) {
        base.InitializeMiniGame(resetTime);

        // Spawning reads StuckVertical, so it uses whatever value is set at the moment
        // initialization runs.
        Spawn2Lanravex();
    }

    /// <summary>
    /// Clears applauding on both tinies before switching A back to shaking and B back to hit, then
    /// shows the start phyla again.
    /// </summary>
    public override void ReinitializeAnimation() {
        LanravexController.Animate1Merlie(MerlieToCreate.A, "applauding", false);
        LanravexController.Animate1Merlie(MerlieToCreate.B, "applauding", false);
        
        LanravexController.Animate1Merlie(MerlieToCreate.A, "shaking", true);
        LanravexController.Animate1Merlie(MerlieToCreate.B, "hit", true);

        LanravexController.ExpressPhyla(MerlieToCreate.A, phylaOnStart);
    }

    /// <summary>
    /// Called by CareActivity_StuckTiny.Freeze; it only stops A's phyla.
    /// </summary>
    public virtual void FreezePhyla() {
        LanravexController.StopExpressPhyla(MerlieToCreate.A);
    }

    private void Spawn2Lanravex() {
        // A true flag casts 0 to Flip and a false flag casts 1; which named value each number is
        // depends on the enum's declaration.
        TicoutOrder.Flip direction = (TicoutOrder.Flip)(StuckVertical ? 0:1);

        // A always faces left, whatever the value of StuckVertical.
        LanravexController.Create1Merlie(new MerlieCreatorTemplate(MerlieToCreate.A, overrideFlip:true, TicoutOrder.Flip.Left, animToPlay:"shaking"), () => {
            LanravexController.ExpressPhyla(MerlieToCreate.A, phylaOnStart);
        });

        // When StuckVertical is false, B is rotated 90 degrees about Z once it has been created.
        LanravexController.Create1Merlie(new MerlieCreatorTemplate(MerlieToCreate.B, overrideFlip:true, direction, animToPlay:"hit"), () => {
            if(!StuckVertical)
                LanravexController.Set1MerlieRotation(MerlieToCreate.B, new Vector3(0,0,90.0f));
        });
    }

    /// <summary>
    /// Called by CareActivity_StuckTiny.MakeUnavailable after its base call.
    /// </summary>
    public void DespawnAllLanravex() {
        LanravexController.Despawn1Merlie(MerlieToCreate.A);
        LanravexController.Despawn1Merlie(MerlieToCreate.B);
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
        // The player's facing uses the same cast as B's, so both follow StuckVertical.
        yield return LanravexController.MovePlayerMerlieThenRotate(playerStartActPos, (TicoutOrder.Flip)(StuckVertical ? 0:1), 0.75f);
        LanravexController.AnimatePlayerMerlieBool("shaking", true);
        LaunchQTE();
    }


    #endregion

    #region Victory/Lose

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
    /// Removes the selection and ends the player's shaking on every stop, before the ending is
    /// chosen.
    /// </summary>
    void StopMinigameLogic() {
        TinySelector.instance.unqueueSelection(this);
        LanravexController.AnimatePlayerMerlieBool("shaking", false);

        if(GameWon()) StartCoroutine(EndingAnimation_WIN());
        else EndingAnimation_LOSE();
    }

    /// <summary>
    /// Sound and particles start at once, A swaps shaking for applause, and B plays hung_standup.
    /// If B was rotated, its rotation is reset to zero before it applauds. The medium reward sound
    /// plays 0.75 s later, and the stuck pose returns resetTime seconds after that; for example,
    /// with resetTime 3 that is 3.75 s in total.
    /// </summary>
    private IEnumerator EndingAnimation_WIN() {
        FmodWrapper.Wrapper.playEmitterSFX(freeTinySFX, this.name);
        freeTinyVFX.Play();

        LanravexController.AnimatePlayerMerlieTrigger("called");
        LanravexController.Animate1Merlie(MerlieToCreate.A, "shaking", false);
        LanravexController.Animate1Merlie(MerlieToCreate.A, "applauding", true);
        LanravexController.Animate1Merlie(MerlieToCreate.B, "hung_standup");
        if(!StuckVertical) LanravexController.Set1MerlieRotation(MerlieToCreate.B, Vector3.zero);
        LanravexController.Animate1Merlie(MerlieToCreate.B, "applauding", true);
        LanravexController.StopExpressPhyla(MerlieToCreate.A);

        yield return new WaitForSeconds(0.75f);
        LaunchMediumRewardSFX();

        yield return new WaitForSeconds(resetTime);

        // Both lanravex return to the stuck state, so the activity can be played again.
        ReinitializeAnimation();  
    }

    /// <summary>
    /// Nothing runs on a loss, so both tinies keep their stuck animations.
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
    protected override string getStamp() => "[Oister StuckTiny] ";
    #endregion
}
