/*
 * Drives the banquet-aftermath village event. Making it available sets up village activities,
 * waits availabilityDelay seconds, then launches the event unless lockEvent is set. Launching
 * confines the camera, freezes every other village activity, sets up the minigame and calls
 * Activation. Stopping runs a timed scene: controls pause, the end camera shows, the player walks
 * to the quest giver and talks, then FadeInAndFinishSetup starts. After that the camera and freeze
 * are released, the minigame is released, and the event is made unavailable and ended before
 * controls return.
 */
using System.Collections;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class CareActivity_BanquetAftermath : CareActivityVillageEvent
{
    /// <summary>
    /// This cast throws if the inherited minigame is of another type.
    /// </summary>
    private OisterMinigame_BanquetAftermath minigameBanquetAfter =>
        (OisterMinigame_BanquetAftermath)minigame;

    [SerializeField] private float availabilityDelay = 1f;

    #region Context Menu
    [ContextMenu("Force to Make Event Available")]
    public void ForceMakeAvailable()
    {
        // The lock is cleared first so that the lockEvent check after base.MakeAvailable lets the
        // launch go ahead.
        lockEvent = false;
        MakeAvailable();
    }

    [ContextMenu("Force to Stop Event")]
    public void ForceStopEvent()
    {
        if (minigame.GameIsInProgress()) minigame.StopGame();
    }
    #endregion

    #region Starting Event
    public override void MakeAvailable()
    {
        StartCoroutine(MakeEventAvailable_routine());
    }


    private IEnumerator MakeEventAvailable_routine()
    {
        freezeManager.SetupVillageActivities();
        yield return new WaitForSeconds(availabilityDelay);

        base.MakeAvailable();
        // A locked event is still made available through the base call, but its logic does not
        // launch.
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

        // Only this activity is left out of the freeze.
        VillageCareActivity[] ignoreActivities = { this };
        freezeManager.FreezeAll(true, ignoreActivities);

        minigameBanquetAfter.SetupEvent();

        yield return new WaitForEndOfFrame();
        IsSetup = true;

        yield return new WaitForSeconds(1f);
        Activation();
    }
    #endregion

    #region Stop Event
    public override void OnActivityStop()
    {
        base.OnActivityStop();

        StartCoroutine(StopEventRoutine());
    }

    private IEnumerator StopEventRoutine()
    {
        minigameBanquetAfter.PauseControls();
        
        yield return new WaitForSeconds(1f);

        // Activate the event end camera shot
        ToggleEndCamera(true);

        yield return new WaitForSeconds(.5f);


        // Player walks to the QuestGiver location
        yield return minigameBanquetAfter.MovePlayerTowardsQuestGiver();

        yield return new WaitForSeconds(.5f);


        // QuestGiver Dialogue:
        yield return minigameBanquetAfter.StopEventDialog();

        yield return new WaitForSeconds(1f);

        // Forget starts the UniTask without awaiting it, so this coroutine carries on after half a
        // second while the fade runs.
        FadeInAndFinishSetup().Forget();

        yield return new WaitForSeconds(.5f);


        ConfineCamera(false);
        ToggleEndCamera(false);

        // This is the same ignore list used when freezing, so the same set of activities is
        // unfrozen.
        VillageCareActivity[] ignoreActivities = { this };
        freezeManager.FreezeAll(false, ignoreActivities);


        // Release the rest
        minigameBanquetAfter.ReleaseEvent();
        yield return new WaitForSeconds(0.5f);
        // Make Activity UnAvailable
        MakeUnavailable();
        CallEventEnd();

        // Controls paused at the start stay paused through the whole scene and return only after
        // the event has ended.
        minigameBanquetAfter.RestoreControls();
    }
    #endregion

    protected override string getStamp() => "[CareEvent BanquetAftermath] ";
}
