/*
 * Village events are care events that run as a timed state. Unless lockEvent is set, MakeAvailable
 * shows the visuals, marks the event running and starts the event music, without the inherited
 * availability path. CallEventEnd marks the event ended, stops the music, raises OnEventStop and
 * asks the show manager to stop it. MakeUnavailable also deactivates the GameObject, and
 * Desactivation is emptied. Helpers let subclasses fade the screen, toggle the confinement and end
 * cameras, and play the village feature sound.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Cysharp.Threading.Tasks;
using fwp.save;
using DalteLix.Singleton;
using fwp.industries.facebook;

public abstract class CareActivityVillageEvent : CareActivityEvent
{
    [Header("Village Event Common")]
    [SerializeField] protected bool lockEvent = false;

    [Tooltip("Use this to confine the player in an area")]
    [SerializeField] protected TicoutSetVCamActive ticoutSetVcam;
    [SerializeField] protected TicoutSetVCamActive ticoutSetEndVcam;

    // Village Event Feature Looker (Construction, Green Upgrade etc)

    protected CareActivitiesFreezeManager freezeManager => CareActivitiesFreezeManager.Instance;

    bool doLockFeature=false;

    [SerializeField]
    private bool isSetup = false;
    public bool IsSetup
    {
        get => isSetup;
        protected set => isSetup = value;
    }

    [SerializeField]
    private bool isRunning = false;
    public bool IsRunning 
    {
        get => isRunning;
        protected set => isRunning = value;
    }

    [SerializeField]
    private bool hasEnded = false;
    public bool HasEnded
    {
        get => hasEnded;
        protected set => hasEnded = value;
    }

    // Lifecycle Methods

    protected override void setupInternalEarly()
    {
        if (!HardLock)
        {
            base.setupInternalEarly();

            activityType = "VillageEvent_";

            TinyFacebook.sub<CareActivityVillageEvent>(this);
        }
    }

    public override bool InitializeObject()
    {
        return base.InitializeObject();
    }

    public override void MakeAvailable()
    {
        // A locked event returns before any state changes, so IsRunning stays false and no music
        // starts.
        if(lockEvent) return;
        
        ShowVisuals(value: true);
        // The base MakeAvailable is not called, so the minigame is not initialized with the
        // cooldown on this path.
        IsRunning = true;

        StartVillageEventMusic();
    }

    //--- This Way, we can use Decommission To Reactivate trigger without making NightVisual/particle/MapSpot available again
    public override void MakeUnavailable()
    {
        base.MakeUnavailable();
        
        // Once the object is inactive, a later minigame stop no longer starts its coroutine,
        // because OnGameStop checks activeSelf.
        gameObject.SetActive(false);
    }

    private void LockVillageFeature()
    {
        if (GlobalVillageFeatures.Instance.featsVillage.isUnlock(GameplayFeatureVillage.villageConstruction))
        {
            doLockFeature = true;
            GlobalVillageFeatures.Instance.featsVillage.setLock(GameplayFeatureVillage.villageConstruction, false);
        }
    }

    private void UnlockVillageFeature()
    {
        if (doLockFeature)
        {
            doLockFeature = false;
            GlobalVillageFeatures.Instance.featsVillage.setLock(GameplayFeatureVillage.villageConstruction, true);
        }
    }

    /// <summary>
    /// Empty override: the inherited deactivation does nothing for village events.
    /// </summary>
    protected override void Desactivation()
    {
    }

    public Action OnEventStop;
    protected virtual void CallEventEnd()
    {
        // The flags are set before OnEventStop fires, so listeners already see HasEnded true and
        // IsRunning false.
        HasEnded = true;
        IsRunning = false;
        StopVillageEventMusic();
        OnEventStop?.Invoke();
        CareActivitiesShowManager.Instance.StopActivity(this);
    }

    // FX

    protected async UniTaskVoid FadeInAndFinishSetup()
    {
        await SingletonMono<DalteLix.Fader.Fader>.instance.FadeIn();
        // The screen stays faded in for 1000 ms. The fade-out is not awaited, so this task
        // finishes as soon as the fade-out starts.
        await UniTask.Delay(1000); //Intentional Delay
        SingletonMono<DalteLix.Fader.Fader>.instance.FadeOut().Forget();
    }

    protected void ConfineCamera(bool value)
    {
        // With no camera toggle assigned, confinement is left as it is.
        if (ticoutSetVcam == null) return;

        ticoutSetVcam.value = value;
        ticoutSetVcam.Execute();
    }

    protected void ToggleEndCamera(bool value)
    {
        if (ticoutSetEndVcam == null) return;
        
        ticoutSetEndVcam.value = value;
        ticoutSetEndVcam.Execute();
    }

    protected void StartVillageEventMusic()
    {
        Debug.Log("[VillageEvent] StartVillageEventMusic");
        // StopVillageEventMusic sends 0 to the same setter, so each start should be matched by a
        // call to CallEventEnd.
        FmodWrapper.Wrapper.SetVillageEvent(1);
    }

    protected void StopVillageEventMusic()
    {
        Debug.Log("[VillageEvent] StopVillageEventMusic");
        FmodWrapper.Wrapper.SetVillageEvent(0);
    }

    protected void LaunchVillageFeatureSFX()
    {
        FmodWrapper.Wrapper.playGlobalEmitter("village_feature");
    }
}
