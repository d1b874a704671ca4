/*
 * Runs the care tutorial as a village event built around one stuck-tiny activity. MakeAvailable
 * waits availabilityDelay and runs the base availability step. Unless lockEvent is set, it then
 * launches: the camera is confined, the minigame receives the stuck tiny, and FreezeAll runs
 * before IsSetup and Activation. When the activity stops, a timed outro pauses controls and brings
 * the quest giver to the player for the end dialog. It then unfreezes the village, releases the
 * minigame's NPCs and runs the happiness hint cardboard before ending the event.
 */
using System.Collections;
using UnityEngine;

public class CareActivity_CareTutorisation : CareActivityVillageEvent
{
    #region Fields & Properties
    [Header("CareTutorisation")]
    [Tooltip("Activity specifique de cet Event")]
    [SerializeField] private CareActivity_StuckTiny stuckTiny;

    [SerializeField] float availabilityDelay = 1f;

    [Tooltip("Reference au cardboard du Tuto, launch a la fin de l'evenement/tuto")]
    [SerializeField] private TicoutCallHintCardboard ticoutCallHintHappiness;


    /// <summary>
    /// The cast runs on each access, so the inherited minigame must be an
    /// OisterMinigame_CareTutorisation or an InvalidCastException is thrown.
    /// </summary>
    private OisterMinigame_CareTutorisation minigameCareTutorisation => (OisterMinigame_CareTutorisation)minigame;
    #endregion

    #region Testing
    [ContextMenu("Force to Make Event Available")]
    public void ForceMakeAvailable()
    {
        // Clearing lockEvent first lets the routine reach LaunchLogic, unless base.MakeAvailable
        // sets it again.
        lockEvent = false;
        MakeAvailable();
    }

    [ContextMenu("Force to Stop Event")]
    public void ForceStopEvent()
    {
        if (minigame.GameIsInProgress())
            minigame.StopGame();
    }
    #endregion

    #region Start Event
    public override void MakeAvailable()
    {
        StartCoroutine(MakeEventAvailable_routine());
    }

    IEnumerator MakeEventAvailable_routine()
    {
        freezeManager.SetupVillageActivities();

        yield return new WaitForSeconds(availabilityDelay);

        base.MakeAvailable();
        // Checked after base.MakeAvailable, so when locked the base step still runs and only the
        // launch is skipped.
        if (lockEvent) yield break;

        LaunchLogic();
    }


    public override void LaunchLogic()
    {
        StartCoroutine(LaunchEventRoutine());
    }

    private IEnumerator LaunchEventRoutine()
    {
        ConfineCamera(true);
        yield return new WaitForEndOfFrame();

        VillageCareActivity[] specificActivities = { this, stuckTiny };

        // Must come before Activation: the minigame's setup subscribes to the stuck tiny's
        // completion and disables its trigger until the intro ends.
        minigameCareTutorisation.SetupEvent(stuckTiny);

        //Freeze all Tics
        freezeManager.FreezeAll(true, specificActivities);

        yield return new WaitForEndOfFrame();

        // Set only after the freeze and two frame waits; Activation follows one second later.
        IsSetup = true;

        yield return new WaitForSeconds(1);
        Activation();
    }
    #endregion

    #region Stop Event/Stopping Minigame
    public override void OnActivityStop()
    {
        base.OnActivityStop();
        StartCoroutine(StopEventRoutine());
    }

    private IEnumerator StopEventRoutine()
    {
        minigameCareTutorisation.PauseControls();

        yield return new WaitForSeconds(6f);
        yield return minigameCareTutorisation.MoveQuestGiverTowardsPlayer();
        yield return minigameCareTutorisation.StopEventDialog();
        yield return new WaitForSeconds(0.75f);

        // Not awaited, so the fade runs alongside the following 1.5 s wait.
        FadeInAndFinishSetup().Forget();

        yield return new WaitForSeconds(1.5f);

        ConfineCamera(false);
        // Built from the same two activities as at launch, so the unfreeze uses the same specific
        // activities as the freeze.
        VillageCareActivity[] specificActivities = { this, stuckTiny };

        freezeManager.FreezeAll(false, specificActivities);

        minigameCareTutorisation.ReleaseEvent();
        yield return new WaitForSeconds(0.5f);

        LaunchVillageFeatureSFX();

        // The event is made unavailable and ended only once the hint cardboard has finished.
        yield return ticoutCallHintHappiness.ExecuteAsync();

        MakeUnavailable();

        CallEventEnd();

        // Controls stay paused for the whole outro and come back only after CallEventEnd.
        minigameCareTutorisation.RestoreControls();
    }
    #endregion

    protected override string getStamp()
    {
        return "[CareEvent CareTutorisation] ";
    }
}
