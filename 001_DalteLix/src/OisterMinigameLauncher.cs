/*
 * Starts a linked minigame on interaction and saves whether it was won. While the game runs the
 * launcher cannot be found. The stop callback makes it findable again and removes both callbacks
 * one player-loop step later. A win sets the save and, for a game that cannot be replayed, keeps
 * the launcher unfindable.
 */
using Cysharp.Threading.Tasks;
using fwp.industries.facebook;
using fwp.save;
using UnityEngine;
using UnityEngine.Serialization;

public class OisterMinigameLauncher : OisterTouchable, iTiniesSavable, iTiniesFacebook
{
    [SerializeField]
    [FormerlySerializedAs("harvestGame")]
    private OisterMinigame minigame;

    [SerializeField]
    private bool replayable;

    TaveUnlockable save => SaveBlob as TaveUnlockable;

    //-----------------------------------------------------------

    public override iTinyBlob createBlob()
    {
        return new TaveUnlockable(this);
    }

    /// <summary>
    /// minigame is accomplished
    /// </summary>
    public bool IsWon => save.IsUnlock;

    protected override void reactMaterialize()
    {
        base.reactMaterialize();

        // Won non-replayable minigames stay unselectable on reload.
        SetFindable(MinigameMustBeAvailable());
    }

    protected virtual bool MinigameMustBeAvailable()
    {
        if (this.IsWon && replayable == false)
        {
            return false;
        }

        return true;
    }

    public override void StartInteraction(BrainBase brain, string action)
    {
        // Handlers are added on each launch and removed in OnGameStopAsync, so they do not pile up
        // over replays.
        minigame.onGameStop += OnGameStop;
        minigame.onGameWon += OnGameWon;
        minigame.LaunchGame();
        SetFindable(false);
    }

    private void OnGameStop()
    {
        SetFindable(true);

        OnGameStopAsync();
    }

    private async UniTaskVoid OnGameStopAsync()
    {
        // #2 - wait for any fatutous success before unregister
        await UniTask.Yield(PlayerLoopTiming.PreLateUpdate);

        // #1 - no more cmd
        minigame.onGameStop -= OnGameStop;
        minigame.onGameWon -= OnGameWon;
    }

    protected virtual void OnGameWon()
    {
        save.Set(true);

        // A win that arrives after the stop but before the delayed removal still lands here and
        // undoes the findable state that OnGameStop set.
        if (replayable == false)
        {
            SetFindable(false);
        }
    }
}
