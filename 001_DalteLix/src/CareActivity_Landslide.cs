/*
 * Runs the landslide village event: a timed launch and stop sequence around
 * OisterMinigame_Landslide and three cleanable aftermath activities. Launch calls FreezeAll(true)
 * with this event and cleanableA to cleanableC as the list, sets up the minigame, marks IsSetup
 * and activates after one second. Stopping shows the helpers, waits three seconds, walks the
 * player to the quest giver and plays the end dialog. It then calls FreezeAll(false) with the same
 * list, releases the minigame and ends the event.
 */
using Cysharp.Threading.Tasks;
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

public class CareActivity_Landslide : CareActivityVillageEvent
{
    /// <summary>
    /// Typed view of the inherited minigame. The cast throws if the minigame is of another type.
    /// </summary>
    OisterMinigame_Landslide minigameLandslide => (OisterMinigame_Landslide)minigame;

    /// <summary>
    /// The three cleanables go into the FreezeAll list next to this event, both at launch and at
    /// stop.
    /// </summary>
    [Header("Landslide")]
    [Tooltip("Activit�s sp�cifiques de cet Event")]
    [SerializeField] private CareActivity_CleanableAftermath cleanableA = null;
    [Header("Landslide")]
    [Tooltip("Activit�s sp�cifiques de cet Event")]
    [SerializeField] private CareActivity_CleanableAftermath cleanableB = null;
    [Header("Landslide")]
    [Tooltip("Activit�s sp�cifiques de cet Event")]
    [SerializeField] private CareActivity_CleanableAftermath cleanableC = null;

    [SerializeField] private float availabilityDelay = 1;

    [ContextMenu("Force to Make Event Available")]
    public void ForceMakeAvailable()
    {
        lockEvent = false;
        MakeAvailable();
    }
    [ContextMenu("Force to Stop Event")]
    public void ForceStopEvent()
    {
        if(minigame.GameIsInProgress())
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
        // A locked event is still made available by the base call but is not launched.
        if (lockEvent) yield break;
        LaunchLogic();
    }

    public override void LaunchLogic()
    {
        StartCoroutine(LaunchEventRoutine());
    }
    IEnumerator LaunchEventRoutine()
    {
        ConfineCamera(true);
        yield return new WaitForEndOfFrame();

        // The same four-element list is built again in StopEventRoutine for the FreezeAll(false)
        // call.
        VillageCareActivity[] freezeActivity = new VillageCareActivity[] { this, cleanableA, cleanableB, cleanableC };
        freezeManager.FreezeAll(true, freezeActivity);

        minigameLandslide.SetupEvent();
        yield return new WaitForEndOfFrame();

        IsSetup = true;

        yield return new WaitForSeconds(1f);
        // No dialog is awaited here. The start dialog runs from the minigame's
        // OnGameLaunch_routine.
        Activation();
    }

    public override void OnActivityStop()
    {
        base.OnActivityStop();
        StartCoroutine(StopEventRoutine());
    }
    IEnumerator StopEventRoutine()
    {
        minigameLandslide.PauseControls();

        // The helpers appear first and get three seconds before the end camera turns on.
        minigameLandslide.DisplayHelpersAtEnd();
        yield return new WaitForSeconds(3f);

        ToggleEndCamera(true);

        yield return minigameLandslide.MovePlayerTowardsQuestGiver(true);

        yield return new WaitForSeconds(0.5f);

        yield return minigameLandslide.StopEventDialog();

        yield return new WaitForSeconds(1f);

        // Fire-and-forget fade. The cleanup below runs 0.5 s later without waiting for it.
        FadeInAndFinishSetup().Forget();

        yield return new WaitForSeconds(0.5f);

        ConfineCamera(false);
        ToggleEndCamera(false);

        VillageCareActivity[] freezeActivity = new VillageCareActivity[] { this, cleanableA, cleanableB, cleanableC };
        freezeManager.FreezeAll(false, freezeActivity);

        // Dematerializes the dialog NPCs and hides the deco and helper Oisifs.
        minigameLandslide.ReleaseEvent();

        yield return new WaitForSeconds(0.5f);

        MakeUnavailable();
        CallEventEnd();

        minigameLandslide.RestoreControls();
    }

    protected override string getStamp()
    {
        return "[CareEvent BanquetAftermath] ";
    }
}
