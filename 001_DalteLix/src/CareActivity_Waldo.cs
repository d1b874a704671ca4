/*
 * Runs the Waldo village event around its minigame. MakeAvailable prepares the village activities
 * and waits availabilityDelay, then launches the event unless lockEvent is set. Launching confines
 * the camera, freezes the village activities, sets up the Waldo minigame and activates it. On
 * stop, a timed coroutine pauses controls, shows the end camera, walks the player to the quest
 * giver and plays the end dialog. It then starts a fade, unfreezes, releases the minigame and ends
 * the event before restoring controls. The minigame field must hold an OisterMinigame_Waldo, or
 * the minigameWaldo cast throws.
 */
using System.Collections;
using UnityEngine;

public class CareActivity_Waldo : CareActivityVillageEvent
{
    [SerializeField] private float availabilityDelay = 1f;

    // vars
    private OisterMinigame_Waldo minigameWaldo => (OisterMinigame_Waldo)minigame;

    [ContextMenu("Force to Make Event Available")]
    public void ForceMakeAvailable()
    {
        // Clearing lockEvent lets the delayed routine get past its lockEvent check, unless
        // base.MakeAvailable sets it back.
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
        // When locked, the event is made available but not launched.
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

        // Used both for freezing here and for unfreezing at stop.
        VillageCareActivity[] exceptions = { this };
        freezeManager.FreezeAll(true, exceptions);
        minigameWaldo.SetupEvent();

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
        minigameWaldo.PauseControls();

        // wait little for emotes / dialog plays
        yield return new WaitForSeconds(1f);

        // toggle on the end camera to see the event character
        ToggleEndCamera(true);

        // move the player & focus to the character & show dialog
        yield return minigameWaldo.MovePlayerTowardsQuestGiver(true);

        // wait a bit
        yield return new WaitForSeconds(0.5f);

        yield return minigameWaldo.StopEventDialog();

        // wait a bit
        yield return new WaitForSeconds(1f);

        // initiate fade
        FadeInAndFinishSetup().Forget();

        // The fade runs without being awaited; this wait is the only gap before the camera is
        // released.
        yield return new WaitForSeconds(0.5f);

        ConfineCamera(false);

        ToggleEndCamera(false);
        VillageCareActivity[] exceptions = { this };
        freezeManager.FreezeAll(false, exceptions);
        minigameWaldo.ReleaseEvent();

        yield return new WaitForSeconds(0.5f);

        // end event
        MakeUnavailable();
        CallEventEnd();
        // Controls paused at the start of the stop routine are restored last, after the event end
        // call.
        minigameWaldo.RestoreControls();
    }

    protected override string getStamp()
    {
        return "[CareEvent Waldo] ";
    }
}
