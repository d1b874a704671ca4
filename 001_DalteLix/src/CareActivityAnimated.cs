/*
 * Runs a care activity through an optional minigame. MakeAvailable initializes the minigame with
 * the win cooldown. Activation subscribes to the minigame's launch, won and stop events and
 * launches it, or starts the cooldown at once when no minigame is assigned. A win reports success,
 * then puts the activity to sleep for resetAfterWin seconds before its trigger becomes findable
 * again. A stop waits for the end of the frame, unsubscribes, makes the trigger findable unless
 * the activity is sleeping, and reports the stop. Handlers are added on each Activation and
 * removed only in the stop routine, so each launch should end with a stop.
 */
using System.Collections;
using UnityEngine;

public abstract class CareActivityAnimated : VillageCareActivity
{
    [Header("CareAnimated Common")]

    [Tooltip("Reference to the logic of the Activity")]
    [SerializeField]
    protected OisterMinigameVillage minigame;

    [Tooltip("Indique si ce Care est en attente de reset")]
    protected bool isSleeping = false;
    [Tooltip("Timer before the reActivation of this Activity")]
    [SerializeField]
    protected float resetAfterWin = 5f;
    [Tooltip("Determines whether this Care�s availability is managed by a CareEvent rather than ShowManager.")]
    [SerializeField]
    private bool isManagedbyCareEvent = false;

    public OisterMinigameVillage Minigame => minigame;
    protected OisterMinigameVillageQte minigame_qte => minigame as OisterMinigameVillageQte;
    protected bool IsManagedbyCareEvent => isManagedbyCareEvent;

    protected override void setupLate()
    {
        base.setupLate();
    }

    public override void MakeAvailable()
    {
        base.MakeAvailable();

        minigame?.InitializeMiniGame(resetAfterWin);
    }

    public override void Activation()
    {
        base.Activation();

        if (minigame != null)
        {
            SubToMinigameEvents();
            minigame.LaunchGame();
        }
        else
        {
            // With no minigame there is nothing to win, so the cooldown starts straight away and
            // the trigger comes back after it.
            StartCoroutine(ResetRoutine());
        }
    }

    /// <summary>
    /// Called when unfreeze the game after particular activity. Example: After pickaxe QTE in temple.
    /// </summary>
    /// <returns>True if the village is active</returns>
    public override bool UnFreeze()
    {
        if (base.UnFreeze())
        {
            minigame?.ReinitializeAnimation();
        }

        return isVillageActive;
    }

    ///////////////
    /// Minigame
    ///////////////

    protected virtual void SubToMinigameEvents()
    {
        minigame.onGameLaunch += OnGameLaunch;
        minigame.onGameWon += OnGameWon;
        minigame.onGameStop += OnGameStop;
    }

    protected virtual void UnsubToMinigameEvents()
    {
        minigame.onGameLaunch -= OnGameLaunch;
        minigame.onGameWon -= OnGameWon;
        minigame.onGameStop -= OnGameStop;
    }

    protected virtual void OnGameLaunch()
    {

    }

    protected virtual void OnGameWon()
    {
        OnActivitySuccess();

        StartCoroutine(ResetRoutine());
    }

    public override void OnActivitySuccess()
    {
        base.OnActivitySuccess();
    }

    protected virtual void OnGameStop()
    {
        // Unity does not start coroutines on an inactive object, so when this GameObject is
        // disabled the unsubscribe, trigger and stop steps below are skipped.
        if (gameObject.activeSelf)
            StartCoroutine(OnGameStop_routine());
    }

    private IEnumerator OnGameStop_routine()
    {
        yield return new WaitForEndOfFrame();

        UnsubToMinigameEvents();

        if (!isSleeping)
            trigger?.SetFindable(true);

        OnActivityStop();
    }

    ///////////////
    /// Reset
    ///////////////

    public override void OnActivityStop()
    {
        base.OnActivityStop();
    }

    protected virtual IEnumerator ResetRoutine()
    {
        isSleeping = true;

        // With the default of 5, the trigger becomes findable again 5 seconds after the win.
        yield return new WaitForSeconds(resetAfterWin);

        isSleeping = false;

        trigger?.SetFindable(true);
    }

    ///////////////
    /// Debug
    ///////////////

    public override string stringify()
    {
        return base.stringify() +
            "\nresetAfterWin cooldown " + resetAfterWin +
            "\nisSleeping? " + isSleeping;
    }
}
