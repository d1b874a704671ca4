/*
 * Runs a fishing contest as a village event tied to one fishing activity. Availability and launch
 * follow the same sequence as the other village events: a delay, the base step, a lockEvent check,
 * camera confinement, minigame setup and FreezeAll. Player drowning is prevented at launch. On
 * stop, a timed outro pauses controls, switches to the end camera and walks the player to the
 * quest giver for the end dialog. It then fades and unfreezes, releases the minigame, ends the
 * event and restores controls.
 */
using System.Collections;
using UnityEngine;

public class CareActivity_FishingContest : CareActivityVillageEvent
{
    #region Fields & Properties
    [Header("Fishing Contest")]
    [Tooltip("Activité spécifique de cet Event")]
    [SerializeField] private CareActivity_Fishing fishingActivity;

    [SerializeField] float availabilityDelay = 1f;

    /// <summary>
    /// Cast on every access; an assigned minigame of another type throws InvalidCastException.
    /// </summary>
    private OisterMinigame_FishingContest minigameFishing => (OisterMinigame_FishingContest)minigame;
    #endregion

    #region Testing
    [ContextMenu("Force to Make Event Available")]
    public void ForceMakeAvailable()
    {
        // Clears the lock so the check after base.MakeAvailable lets LaunchLogic run, unless the
        // base step sets it again.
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
        // The base step runs even when locked; only the launch is skipped.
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
        VillageCareActivity[] specificActivities = { this, fishingActivity };

        minigameFishing.SetupEvent(fishingActivity);

        // Called before FreezeAll here and called again during the outro after the player has
        // moved.
        minigameFishing.PreventPlayerDrowning();
        //Freeze all Tics
        freezeManager.FreezeAll(true, specificActivities);

        yield return new WaitForEndOfFrame();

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
        minigameFishing.PauseControls();

        // Waits 3.5 s after the stop before the outro movement begins.
        yield return new WaitForSeconds(3.5f);

        // The end camera stays on through the walk and dialog and is switched off together with
        // the confinement.
        ToggleEndCamera(true);
        yield return minigameFishing.MovePlayerTowardsQuestGiver(true);

        yield return new WaitForSeconds(0.5f);
        minigameFishing.PreventPlayerDrowning();
        yield return minigameFishing.StopEventDialog();

        yield return new WaitForSeconds(1f);

        // Fire-and-forget: the fade overlaps the following 0.5 s wait.
        FadeInAndFinishSetup().Forget();

        yield return new WaitForSeconds(0.5f);

        ConfineCamera(false);
        ToggleEndCamera(false);
        VillageCareActivity[] specificActivities = { this, fishingActivity };

        freezeManager.FreezeAll(false, specificActivities);

        minigameFishing.ReleaseEvent();
        yield return new WaitForSeconds(0.5f);

        MakeUnavailable();

        CallEventEnd();

        // Controls stay paused until after CallEventEnd.
        minigameFishing.RestoreControls();
    }
    #endregion

    protected override string getStamp()
    {
        return "[CareEvent FishingContest] ";
    }
}
