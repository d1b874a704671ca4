/*
 * Runs the hide-and-seek village event as a chain of timed coroutines around its minigame.
 * MakeAvailable waits availabilityDelay seconds and then, unless lockEvent is set, launches the
 * event. Launch confines the camera, calls FreezeAll(true) with a one-element list holding this
 * activity, sets up the minigame, spawns three colored Merlie and plays the start dialog before
 * Activation. When the activity stops, StopEventRoutine pauses controls and plays the ending
 * camera, teleport, walk and dialog. It then undoes each launch step with FreezeAll(false) on the
 * same list and ends the event.
 */
using Cysharp.Threading.Tasks;
using System.Collections;
using UnityEngine;

public class CareActivity_HideAndSeek : CareActivityVillageEvent
{
    /// <summary>
    /// Typed view of the inherited minigame. The direct cast throws InvalidCastException if the
    /// assigned minigame is of another type.
    /// </summary>
    OisterMinigameHideAndSeek minigameHideAndSeek => (OisterMinigameHideAndSeek)minigame;

    [SerializeField] private float availabilityDelay = 1;

    /// <summary>
    /// Editor context-menu entry. It clears lockEvent first, so the lock check after the delay does
    /// not cancel the launch.
    /// </summary>
    [ContextMenu("Force to Make Event Available")]
    public void ForceMakeAvailable()
    {
        lockEvent = false;
        MakeAvailable();
    }
    [ContextMenu("Force to Stop Event")]
    public void ForceStopEvent()
    {
        // Stops the game only when it is running.
        if (minigame.GameIsInProgress())
        {
            minigame.StopGame();
        }
    }

    /// <summary>
    /// Spawns three Merlie through the minigame's controller, each with its own RGB color applied
    /// in the callback passed to Create1Merlie. A uses a different template flag and faces right; B
    /// and C face left.
    /// </summary>
    void Create3Lanravex()
    {
        var colorA = new Color(.93f, .88f, .27f);
        var colorB = new Color(.94f, .34f, .74f);
        var colorC = new Color(.34f, .95f, .58f);

        minigame.LanravexController.Create1Merlie(new MerlieCreatorTemplate(MerlieToCreate.A, false, TicoutOrder.Flip.Right, ""), () => minigame.LanravexController.Colorize1Merlie(MerlieToCreate.A, colorA));

        minigame.LanravexController.Create1Merlie(new MerlieCreatorTemplate(MerlieToCreate.B, true, TicoutOrder.Flip.Left, ""), () => minigame.LanravexController.Colorize1Merlie(MerlieToCreate.B, colorB));
        minigame.LanravexController.Create1Merlie(new MerlieCreatorTemplate(MerlieToCreate.C, true, TicoutOrder.Flip.Left, ""), () => minigame.LanravexController.Colorize1Merlie(MerlieToCreate.C, colorC));
    }
    /// <summary>
    /// Despawns the same three Merlie that Create3Lanravex made.
    /// </summary>
    void Demat3Lanravex()
    {
        minigame.LanravexController.Despawn1Merlie(MerlieToCreate.A);
        minigame.LanravexController.Despawn1Merlie(MerlieToCreate.B);
        minigame.LanravexController.Despawn1Merlie(MerlieToCreate.C);
    }

    /// <summary>
    /// A non-null minigame that refuses unlocking blocks this activity. A null minigame falls
    /// through to the base rule.
    /// </summary>
    public override bool CanBeUnlocked()
    {
        if (minigame != null && !minigame.CanBeUnlocked())
        {
            return false;
        }

        return base.CanBeUnlocked();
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
        // base.MakeAvailable has already run, so a locked event still becomes available but is not
        // launched.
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

        VillageCareActivity[] freezeActivity = new VillageCareActivity[] { this };
        freezeManager.FreezeAll(true, freezeActivity);

        minigameHideAndSeek.SetupEvent();
        Create3Lanravex();
        yield return new WaitForEndOfFrame();

        // IsSetup becomes true only after the minigame and the Merlie are set up and one more
        // frame has passed.
        IsSetup = true;

        yield return new WaitForSeconds(1f);

        yield return minigameHideAndSeek.StartEventDialog();

        // Activation runs only once the start dialog coroutine has finished.
        Activation();
    }

    public override void OnActivityStop()
    {
        base.OnActivityStop();
        StartCoroutine(StopEventRoutine());
    }
    IEnumerator StopEventRoutine()
    {
        // Controls stay paused for the whole ending. RestoreControls is the last call of this
        // routine.
        minigameHideAndSeek.PauseControls();
        Debug.Log("HideAndSeek > StopEventRoutine");
        yield return new WaitForSeconds(1f);

        ToggleEndCamera(true);

        yield return new WaitForSeconds(0.5f);

        minigameHideAndSeek.TeleportParticipantsToEndSpots();

        yield return new WaitForSeconds(0.5f);

        yield return minigameHideAndSeek.MovePlayerTowardsQuestGiver(false);

        yield return new WaitForSeconds(0.5f);

        yield return minigameHideAndSeek.StopEventDialog();

        yield return new WaitForSeconds(1f);

        // Fire-and-forget UniTask: the fade runs while this routine moves on after 0.5 s to the
        // cleanup below.
        FadeInAndFinishSetup().Forget();

        yield return new WaitForSeconds(0.5f);

        ConfineCamera(false);
        ToggleEndCamera(false);

        VillageCareActivity[] freezeActivity = new VillageCareActivity[] { this };
        freezeManager.FreezeAll(false, freezeActivity);

        minigameHideAndSeek.DematerializeNPC();

        Demat3Lanravex();
        yield return new WaitForSeconds(0.5f);
        
        // The event is made unavailable and ended only after the camera, freeze, NPC and Merlie
        // cleanup.
        MakeUnavailable();

        CallEventEnd();
        minigameHideAndSeek.RestoreControls();
    }

    protected override string getStamp()
    {
        return "[CareEvent HideAndSeek] ";
    }
}
