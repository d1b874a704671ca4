/*
 * Runs the storm village event around its minigame. MakeAvailable prepares the village activities
 * and waits availabilityDelay, then launches the event unless lockEvent is set. Launching confines
 * the camera, freezes the village activities, sets up the storm minigame and activates it. When
 * the activity stops, a timed coroutine pauses controls, shows the end camera, walks the player to
 * the quest giver and plays the end dialog. It then starts a fade, unfreezes, releases the
 * minigame's NPCs, ends the event and restores controls. The minigame field must hold an
 * OisterMinigame_Storm, or the minigameStorm cast throws.
 */
using System.Collections;
using UnityEngine;

public class CareActivity_Storm : CareActivityVillageEvent
{
    [SerializeField] private float availabilityDelay = 1f;

    // vars
    private OisterMinigame_Storm minigameStorm => (OisterMinigame_Storm)minigame;

    [ContextMenu("Force to Make Event Available")]
    public void ForceMakeAvailable()
    {
        // Clearing lockEvent first lets the delayed availability routine reach LaunchLogic, unless
        // base.MakeAvailable sets it again.
        lockEvent = false;
        MakeAvailable();
    }

    [ContextMenu("Force to Stop Event")]
    public void ForceStopEvent()
    {
        if (minigame.GameIsInProgress())
        {
            minigame.StopGame();
        }
    }

    public override void MakeAvailable()
    {
        StartCoroutine(MakeEventAvailable_routine());
    }

    private IEnumerator MakeEventAvailable_routine()
    {
        freezeManager.SetupVillageActivities();
        yield return new WaitForSeconds(availabilityDelay);
        base.MakeAvailable();
        // A locked event stays available but is not launched here; LaunchLogic is public and can
        // still start it.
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

        // The same list is passed when freezing at launch and when unfreezing at stop.
        VillageCareActivity[] exceptions = { this, null };
        freezeManager.FreezeAll(true, exceptions);
        minigameStorm.SetupEvent();

        yield return new WaitForEndOfFrame();
        IsSetup = true;
        yield return new WaitForSeconds(1f);
        Activation();
    }

    public override void OnActivityStop()
    {
        base.OnActivityStop();
        StartCoroutine(StopEventRoutine());
    }

    private IEnumerator StopEventRoutine()
    {
        minigameStorm.PauseControls();

        // wait little for emotes / dialog plays
        yield return new WaitForSeconds(3f);

        // toggle on the end camera to see the event character
        ToggleEndCamera(true);

        // move the player & focus to the character & show dialog
        yield return minigameStorm.MovePlayerTowardsQuestGiver();

        // wait a bit
        yield return new WaitForSeconds(0.5f);

        // start event end dialogue
        yield return minigameStorm.StopEventDialog();

        // wait a bit
        yield return new WaitForSeconds(1f);

        // initiate fade
        FadeInAndFinishSetup().Forget();

        // The fade is not awaited, so this half-second wait is all that separates its start from
        // releasing the camera.
        yield return new WaitForSeconds(0.5f);

        ConfineCamera(false);

        // toggle off the end camera
        ToggleEndCamera(false);

        VillageCareActivity[] exceptions = { this, null };
        freezeManager.FreezeAll(false, exceptions);
        minigameStorm.ReleaseEvent();

        yield return new WaitForSeconds(0.5f);

        // end event
        MakeUnavailable();
        CallEventEnd();
        // Controls paused at the top of this routine come back only after the event has ended.
        minigameStorm.RestoreControls();
    }

    protected override string getStamp()
    {
        return "[CareEvent Storm] ";
    }
}
