/*
 * Tracks the village happiness bar and level, keeps them in a save blob, and drives the UI,
 * effects, audio and decor reveals that depend on them. Activities feed points through
 * IncHappinessBar. AffectHappiness adds the points, plays feedback and, when the bar reaches the
 * current threshold, keeps the excess and raises the level by one. IncHappinessLevel then
 * refreshes the threshold and the decor layers and schedules the level-up modal. Thresholds come
 * from a table asset or a built-in fallback, and most work is skipped when the village has no
 * care.
 */
using System;
using Steamworks;
using System.Collections;
using UnityEngine;
using fwp.industries.facebook;
using fwp.save;
using static UnityEngine.Rendering.VirtualTexturing.Debugging;

public class VillageHappiness : TiniesVillageObject, iTiniesSavable, iTiniesFacebook
{
    public static VillageHappiness Instance { get; private set; }
    protected override void build()
    {
        base.build();
        if (Instance == null) { Instance = this; }
        else { destroy(); }
    }

    [Header("----------")]
    [SerializeField, ReadOnly] bool isHardlock;
    /// <summary>
    /// Reading HardLock recomputes it from IsVillageCarePresent and stores it in isHardlock.
    /// </summary>
    public bool HardLock => isHardlock = !IsVillageCarePresent;

    [SerializeField] bool _showBanner = true;

    [Header("--------------------Happiness Settings-----------------")]

    [Tooltip("Liste des points de bonheur gagné par happinessPower.")]
    [SerializeField] private HappinessPowerTable happinessPowerTable;
    [Range(0f,1f)]
    [Tooltip("Quantité de points de bonheur actuel en %")]
    [SerializeField, ReadOnly] private float happinessProgress;
    [Tooltip("Nombre de points de bonheur à atteindre pour passer au niveau suivant")]
    [SerializeField, ReadOnly] private float happinessBarMax;
    [Space(10)]
    [Tooltip("Liste des points de bonheur, par niveau, à atteindre pour passer au suivant")]
    [SerializeField] private HappinessLevelThresholds happinessLevelThresholds;
    [Tooltip("Niveau de bonheur maximum")]
    [SerializeField, ReadOnly] private int maxHappinessLevel = 5;

    [Header("Visuals Settings")]
    [Tooltip("se trouve dans une autre scene donc on va le chercher onVillageSerialized")]
    [SerializeField, ReadOnly] private VillageDecorsLayers decorLayers;
    [SerializeField, ReadOnly] private VillageDecorsLayersForeground decorFGLayers;
    [SerializeField] float movementDuration = 4f;
    [SerializeField, ReadOnly] private HappinessBarUI happinessBarUI;
    [SerializeField] private ParticleSystem happinessVFX;

    /// <summary>
    /// Persisted state. The bar holds raw points within the current level, not a fraction, and
    /// stringify adds both values to the blob's debug text.
    /// </summary>
    [System.Serializable]
    public class HappinessSaveData : TaveBlobBase
    {
        public float currentHappinessBar = 0f;
        public int currentHappinessLvl;

        public HappinessSaveData(iSaveSerializer serializer) : base(serializer)
        {

        }

        protected override string stringify()
        {
            string debug = base.stringify();
            debug += "\nhappy.bar:" + currentHappinessBar;
            debug += "\nhappy.level:" + currentHappinessLvl;

            return debug;
        }
    }

    /// <summary>
    /// Fallback used when no threshold table is set. Index level - 1 gives the points needed to
    /// leave that level, so level 2 needs 20.
    /// </summary>
    float[] defaultLevelThresholds = new float[]
    {
        5f, // level 1
        20f, // level 2
        40f, // level 3
        60f, // level 4
        120f // level 5
    };

    protected override void validateInstance(bool force)
    {
        base.validateInstance(force);

        ResetHappiness();
    }

    protected override void setupInternalEarly()
    {
        // With no care in the village, the base early setup is skipped entirely.
        if (HardLock) return;
        base.setupInternalEarly();

        _showBanner = _showBanner ? true : false;
    }

    protected override void onVillageSerialized()
    {
        base.onVillageSerialized();
        if (HardLock) return;

        // The threshold is set first, so happinessBarMax and the progress match the loaded level
        // before the decor is shown for it.
        UpdateLevelThreshold();
        InitializeVisuals();

        return;
    }

    private void InitializeVisuals()
    {
        // The decor is found lazily and cached. If none exists, the null-conditional skips the
        // call.
        if (decorLayers == null)
        {
            decorLayers = FindAnyObjectByType<VillageDecorsLayers>();
        }

        decorLayers?.InitializeVisuals(save.currentHappinessLvl);

        if (decorFGLayers == null)
        {
            decorFGLayers = FindAnyObjectByType<VillageDecorsLayersForeground>();
        }

        decorFGLayers?.InitializeVisuals(save.currentHappinessLvl);
    }


    // proprety
    public float CurrentHappinessBar => save.currentHappinessBar;
    public int CurrentHappinessLvl => save.currentHappinessLvl;


    // change happiness BAR quantity
    // vfx , feedback
    public void IncHappinessBar(HappinessPower happinessPower, Vector3 activityPos, bool showVFX = true)
    {
        float addValue = 0;

        if (happinessPower == HappinessPower.unknow) return;

        // full adds exactly one current threshold, which is enough to level up from an empty bar.
        // unknow adds nothing.
        if (happinessPower == HappinessPower.full)
        {
            addValue = happinessBarMax;
        }
        else
        {
            addValue = happinessPowerTable.GetHappinessValue(happinessPower);
        }

        AffectHappiness(addValue, activityPos, showVFX);
    }

    public void IncHappinessBar(float addValue, Vector3 activityPos, bool showVFX)
    {
        AffectHappiness(addValue, activityPos, showVFX);
    }

    private void AffectHappiness(float addValue, Vector3 activityPos, bool showVFX)
    {
        // Non-positive amounts and a maxed level are ignored, so the bar stops moving at the top
        // level.
        if (addValue <= 0f || save.currentHappinessLvl >= maxHappinessLevel) return;

        save.currentHappinessBar += addValue; // "ADD HAPPINESS BAR" 
        // Progress is computed before the level-up subtraction, so the feedback can receive values
        // above 1.
        happinessProgress = save.currentHappinessBar / happinessBarMax;

        bool levelUp = save.currentHappinessBar >= happinessBarMax; //level up ?

        if (showVFX)
            LaunchHappinessFeedback(activityPos, levelUp);

        // Only one level is gained per call. Example: at level 1 (threshold 5) with 0 points,
        // adding 30 gives 30. Subtracting 5 leaves 25, and level 2 sets the threshold to 20.
        // UpdateLevelThreshold then wraps 25 % 20 to 5.
        if (levelUp) // level up ?
        {
            save.currentHappinessBar -= happinessBarMax;
            IncHappinessLevel(addValue : 1);
        }

        // The runtime save is flagged as changed after every accepted increase.
        SaveMgr.SaveRuntime?.setDirty("");
    }


    private void LaunchHappinessFeedback(Vector3 activityPos, bool levelUp)
    {
        // The bar UI is found and set up on first use, then cached.
        if (happinessBarUI == null)
        {
            happinessBarUI = SetupHappinessBarUI();
        }

        happinessBarUI?.UpdateHappinessUI(happinessProgress, save.currentHappinessLvl, levelUp);

        //vfx

        if(activityPos.sqrMagnitude > 0f)
        {
            // move vfx.
            StartCoroutine(MoveHappinessVFXToPosition(activityPos, movementDuration));
        }

        // A zero activity position means there is no source, so the effect plays without moving.
        // The gauge sound is left out on level up, which gets its own modal.
        happinessVFX.Play();
        if(!levelUp)
            FmodWrapper.Wrapper.playGlobalEmitter("village_jauge_up");
    }

    private HappinessBarUI SetupHappinessBarUI()
    {
        var bar = FindAnyObjectByType<HappinessBarUI>();
        if(bar == null) {
            Debug.LogWarning("happiness bar is null ?");
        }

        // A bar that was just found is initialised with the current progress and level before its
        // first update.
        bar?.SetupBar(happinessProgress, save.currentHappinessLvl);

        return bar;
    }

    private IEnumerator MoveHappinessVFXToPosition(Vector3 activityPos, float duration)
    {
        // reset to pivot center 0.
        happinessVFX.transform.localPosition = Vector3.zero;

        // pos fx.
        happinessVFX.transform.position = activityPos;

        // move fx
        Vector3 startPosition = happinessVFX.transform.position;

        // bar pos.
        Vector3 barPos = Camera.main.ScreenToWorldPoint(happinessBarUI.transform.position);
        // The bar's transform position is treated as a screen point and converted through the main
        // camera. It is then lifted 8.5 world units and flattened to z 0.
        Vector3 targetPos = new Vector3(barPos.x, barPos.y + 8.5f, 0);
        float elapsedTime = 0;

        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            // Vector3.Lerp clamps t, so the last frame lands on the target even if elapsedTime
            // overshoots the duration.
            float t = elapsedTime / duration;
            happinessVFX.transform.position = Vector3.Lerp(startPosition, targetPos, t);
            yield return null; // Attendre la prochaine frame
        }
    }


    // change happiness LEVEL
    // visuals && UI
    public void IncHappinessLevel(int addValue)
    {
        if (addValue <= 0) return;
        if(save.currentHappinessLvl >= maxHappinessLevel) return;

        // The level is clamped: at level 4 of 5, adding 3 gives 5, not 7.
        if(save.currentHappinessLvl + addValue > maxHappinessLevel)
        {
            save.currentHappinessLvl = maxHappinessLevel;
        }
        else
        {
            save.currentHappinessLvl += addValue; // "INCREASE HAPPINESS LEVEL" 
        }
        
        UpdateLevelThreshold();
        IncreaseVisuals();
        // The modal waits 2.5 seconds so the rising effect can play first.
        StartCoroutine(LevelUp_VisualFeedback());
    }

    void UpdateLevelThreshold()
    {
        if(save.currentHappinessLvl < maxHappinessLevel)
        {
            // Level 0 is treated as 1, because thresholds are indexed by level - 1.
            if(save.currentHappinessLvl == 0) save.currentHappinessLvl = 1;
            if(happinessLevelThresholds != null)
            {
                happinessBarMax = happinessLevelThresholds.GetMaxHappinessByLevel(save.currentHappinessLvl-1);
            }
            else
            {
                happinessBarMax = defaultLevelThresholds[save.currentHappinessLvl-1];
            }
        }
        else
        {
            // At the top level the threshold becomes float.MaxValue, so progress reads near 0 and
            // the bar never fills.
            happinessBarMax = float.MaxValue;
        }

        // reset the bar.
        if(save.currentHappinessBar >= happinessBarMax)
        {
            // The remainder keeps the points above the new threshold. For example, 25 points
            // against 20 leaves 5.
            save.currentHappinessBar = save.currentHappinessBar % happinessBarMax;
        }

        happinessProgress = save.currentHappinessBar/ happinessBarMax;

        // The audio is given the level whenever the threshold is refreshed.
        FmodWrapper.Wrapper.SetHappinessLevel(save.currentHappinessLvl);
    }

    private void IncreaseVisuals()
    {
        if (decorLayers == null)
        {
            decorLayers = FindAnyObjectByType<VillageDecorsLayers>();
        }

        decorLayers?.IncreaseVisuals(save.currentHappinessLvl);

        if (decorFGLayers == null)
        {
            decorFGLayers = FindAnyObjectByType<VillageDecorsLayersForeground>();
        }

        decorFGLayers?.IncreaseVisuals(save.currentHappinessLvl);
    }

    IEnumerator LevelUp_VisualFeedback()
    {
        //wait for happiness vfx.
        yield return new WaitForSeconds(2.5f);

        // play modal.
        CommonUiMgr.instance.discoveryFeedback.callHappinessLevelUp();
    }

    private void ResetHappiness()
    {
        // The blob is created through serialize() if it is missing, so the writes below have a
        // target.
        if (save == null) serialize();

        save.currentHappinessBar = 0f;
        save.currentHappinessLvl = 1;   
        happinessProgress = 0f;

        if(happinessLevelThresholds != null)
        {
            maxHappinessLevel = happinessLevelThresholds.GetHappinessLevelQuantity();
            // happinessBarMax is reset here only when a table exists. Without one, it keeps its
            // previous value until UpdateLevelThreshold runs.
            happinessBarMax = happinessLevelThresholds.GetMaxHappinessByLevel(save.currentHappinessLvl-1);
        }
    }

    /// <summary>
    /// This is null when the blob isn't a HappinessSaveData. createBlob supplies that type.
    /// </summary>
    HappinessSaveData save => SaveBlob as HappinessSaveData;
    public override iTinyBlob createBlob() => new HappinessSaveData(this);

    [ContextMenu("Debug Reset Happiness")]
    private void DebugResetHappiness()
    {
        ResetHappiness();
    }

    [ContextMenu("Debug Inc Happiness")]
    private void DebugIncHappinessBar()
    {
        // Adds 1.25 points with no effect or movement.
        IncHappinessBar(1.25f, Vector3.zero, showVFX: false);
    }

    [ContextMenu("Debug Inc Happiness Lvl")]
    private void DebugIncHappinessLevel()
    {
        IncHappinessLevel(addValue : 1);
    }

    protected override string getStamp()
    {
        return "[Village Happiness] ";
    }

    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.IsToggled(TerbositySection.care);
    }

    public override string stringify()
    {
        string str = base.stringify();
        
        if (HardLock)
            str += "\n VILLAGE HAPPINESS IS HARD LOCK";

        return str;
    }
}
