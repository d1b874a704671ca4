/*
 * Shared base for village minigames: a hard-lock flag tied to whether village care is present,
 * references to the spawner tool and its identity, a stored reset time, and named FMOD
 * global-emitter sound helpers. Two abstract branches build on it. The event variant plays opening
 * and end sounds from coroutines and can queue itself on TinySelector. The QTE variant subscribes
 * to a QTE controller's success and failure events for one round, unsubscribes as soon as either
 * fires, then continues, wins or stops the game.
 */
using static FmodWrapper;
using UnityEngine;

public abstract class OisterMinigameVillage : OisterMinigame
{
    /// <summary>
    /// ReadOnly in the inspector; written only by the HardLock getter, so it shows the result of
    /// the last read.
    /// </summary>
    [SerializeField]
    [ReadOnly]
    private bool isHardLock;
    public bool HardLock
    {
        get
        {
            this.isHardLock = !TiniesVillageObject.IsVillageCarePresent;
            return this.isHardLock;
        }
    }

    /// <summary>
    /// Default allows unlocking; subclasses override it to add their own conditions.
    /// </summary>
    public virtual bool CanBeUnlocked()
    {
        return true;
    }

    #region MiniGame
    [Header("MiniGame Common")]

    [SerializeField] private LanravexSpawnerTool lanravexControler;
    public LanravexSpawnerTool LanravexController => lanravexControler;

    [SerializeField] private LanravexSpawnerIdentity lanravexIdentity;
    public LanravexSpawnerIdentity LanravexIdentity => lanravexIdentity;

    /// <summary>
    /// Only stored here for subclasses; nothing in this class reads it.
    /// </summary>
    protected float resetTime;
    public virtual void InitializeMiniGame(float resetTime)
    {
        this.resetTime = resetTime;
    }
    /// <summary>
    /// Empty by default, so subclasses that own extra objects override it to tear them down.
    /// </summary>
    public virtual void KillMiniGame()
    {

    }
    public abstract void ReinitializeAnimation();
    #endregion

    protected override void OnGameLaunch()
    {
        base.OnGameLaunch();
    }

    protected override void OnGameStop()
    {
        base.OnGameStop();
    }

    #region sfx
    protected void LaunchActivitySuccessSFX()
    {
        FmodWrapper.Wrapper.playGlobalEmitter("activity_success");
    }
    protected void LaunchActivityFailSFX()
    {
        FmodWrapper.Wrapper.playGlobalEmitter("activity_fail");
    }
    protected void LaunchMicroRewardSFX()
    {
        FmodWrapper.Wrapper.playGlobalEmitter("village_microreward");
    }
    protected void LaunchMediumRewardSFX()
    {
        FmodWrapper.Wrapper.playGlobalEmitter("village_mediumreward");
    }
    /// <summary>
    /// Sets the wrapper's village singing value to 1; StopVillageSinging sets it back to 0.
    /// </summary>
    protected void StartVillageSinging()
    {
        FmodWrapper.Wrapper.SetVillageSinging(1);
    }
    protected void StopVillageSinging()
    {
        FmodWrapper.Wrapper.SetVillageSinging(0);
    }

    #endregion


    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.IsToggled(TerbositySection.care);
    }

    protected override string getStamp()
    {
        return "[OisterMinigame VillageLogic] ";
    }
    public override string stringify()
    {
        // As in LanravexSpawnerTool, exactly one of the two lines is appended while
        // IsVillageCarePresent stays the same between reads.
        var data = base.stringify();
        if (this.HardLock)
        {
            data = data + "\n" + " THIS OISTER MINIGAME IS HARD LOCK";
        }
        if (TiniesVillageObject.IsVillageCarePresent)
        {
            data = data + "\n" + " +this oisterMinigame is not lock";
        }
        return data;
    }
}

public abstract class OisterMinigameVillageEvent : OisterMinigameVillage, ISelectableAbsorb, ISelectable
{

    #region Game Behavior
    protected override void OnGameLaunch()
    {
        base.OnGameLaunch();

        // The base launch runs first and the sound is started from a coroutine, so subclasses can
        // override the routine to sequence extra steps after it.
        StartCoroutine(OnGameLaunch_routine());
    }
    protected virtual System.Collections.IEnumerator OnGameLaunch_routine()
    {
        Debug.Log($"[VillageEvent] LaunchOpeningSFX");
        LaunchOpeningSFX();
        yield break;
    }

    protected override void OnGameStop()
    {
        base.OnGameStop();

        // Unity cannot start a coroutine on an inactive GameObject, so when this object is
        // inactive the end routine and its sound are skipped.
        if (this.gameObject.activeSelf)
            StartCoroutine(OnGameStop_routine());
    }
    protected virtual System.Collections.IEnumerator OnGameStop_routine()
    {
        LaunchEndSFX();
        yield break;
    }
    #endregion

    #region sfx
    protected void LaunchOpeningSFX()
    {
        FmodWrapper.Wrapper.playGlobalEmitter("village_minigame_opening");
    }
    protected void LaunchEndSFX()
    {
        FmodWrapper.Wrapper.playGlobalEmitter("village_minigame_end");
    }
    #endregion

    override protected string getStamp()
    {
        return "[OisterMinigame VillageEvent] ";
    }

    /// <summary>
    /// Registers this object with TinySelector's queue; RestoreControls must be called later to
    /// unqueue it.
    /// </summary>
    public void PauseControls()
    {
        TinySelector.instance.queueSelection(this, true);
    }

    public void RestoreControls()
    {
        TinySelector.instance.unqueueSelection(this);
    }

    /// <summary>
    /// Always true, and IsSelectable is also always true, so whenever this object is queued it
    /// reports itself as absorbing selection.
    /// </summary>
    public bool isAbsorb()
    {
        // absorb tinselector
        return true;
    }

    public void onSelected()
    {
    }
    public void onUnselected()
    {
    }
    public bool IsSelectable()
    {
        return true;
    }

}

public abstract class OisterMinigameVillageQte : OisterMinigameVillage
{

    [Header("MiniGameQte Common")]

    [Tooltip("Position of the player when the Activity Start")]
    [SerializeField] protected Transform playerStartActPos;

    [Tooltip("QTE behavior")]
    [SerializeField] protected QTE qteController;

    #region QTE Controller getters
    public QTE GetQTEController()
    {
        return qteController;
    }
    public SequentialQTE GetSequentialQTEController()
    {
        return qteController as SequentialQTE;
    }
    public HoldButtonQTE GetHoldButtonQTEController()
    {
        return qteController as HoldButtonQTE;
    }

    #endregion

    protected virtual void LaunchQTE()
    {
        // Without a controller the game stops at once instead of launching a QTE.
        if (qteController == null)
        {
            StopGame();
        }
        else
        {
            // Handlers are attached before Launch so a result raised during Launch is not missed.
            SubToQteController();
            qteController.Launch();
        }
    }

    protected virtual void SubToQteController()
    {
        // Each call adds one more handler pair, so it has to stay matched one-to-one with
        // UnsubToQteController.
        qteController.success += OnQteSuccess;
        qteController.failure += OnQteFail;
    }

    protected virtual void UnsubToQteController()
    {
        qteController.success -= OnQteSuccess;
        qteController.failure -= OnQteFail;
    }

    protected virtual void OnQteSuccess()
    {
        LaunchMicroRewardSFX();

        // Unsubscribing before GameWon lets OnGameContinue call LaunchQTE again without stacking a
        // second pair of handlers.
        UnsubToQteController();
        if (GameWon())
        {
            OnGameWin();
        }
        else
        {
            OnGameContinue();
        }
    }

    protected virtual void OnGameContinue()
    {
        // do something while game is not over
    }

    protected virtual void OnGameWin()
    {
        // do something when the game is winned
    }

    protected virtual void OnQteFail()
    {
        LaunchActivityFailSFX();

        // Handlers are removed before StopGame, so no further QTE result reaches this game after a
        // failure.
        UnsubToQteController();
        StopGame();
    }


}
