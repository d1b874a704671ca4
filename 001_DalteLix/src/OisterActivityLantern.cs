/*
 * Runs the village lantern activity. The current step is the saved lantern count, or 0 without a
 * save, and that step's entry in the lantern unlock rules supplies the animatic and the building
 * threshold. While steps remain and the local availability ticond passes, the activity insists on
 * expressing. Once every step is sent, it piles an interruption and an optional all-collected
 * dialog. A run hides the ready UI, shows the launch marker, waits, fades, advances the step and
 * plays the step's video. Presence and construction events refresh the popcorn marker and the
 * building counter.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class OisterActivityLantern : OisterActivityBuilding
{
    [System.Serializable]
    public class DialogsActivity
    {
        public DataCondevMajor condev;
        [Localization(TiniesLanguages.SheetIdentity.chara)]
        public string feast;
    }

    [Localization(TiniesLanguages.SheetIdentity.chara)]
    public string loca_noBuildings;

    [Header("banquet + dialog.feasts")]
    public DialogsActivity[] dialogFeasts;
    public TextCounter numBuildingsDisplayer;

    public float timeBeforeImmigrants = 5f;

    public SignatureBuilding signBanquet;


    public System.Action onBuildingConstructed;

    const string pop_launch = "lantern.portal.launch";
    const string pop_ready = "lantern.portal.ready";
    const string pop_default = "lantern.portal.default";

    private DalteLix.Tico.Ticond[] localTiconds = new DalteLix.Tico.Ticond[] { new TicondLanternAvailability() };

    public DataLanternUnlocks UnlockRules
    {
        get
        {
            return GuardianData.getLanternRules();
        }

    }

    public DataLanternUnlocks.UnlockStep RulesStep
    {
        get
        {
            // Only in range while AtLastStep is false: with 3 unlock steps, counts 0 to 2 index a
            // step and a count of 3 lies past the end.
            return UnlockRules.unlockSteps[CurrentStep];
        }

    }

    public static uint CurrentStep => SaveMgr.HasSave ? GlobalVillageFeatures.Instance.lanternCount : 0;
    protected override DalteLix.Tico.Ticond[] GetTiconds()
    {
        return localTiconds;
    }

    /// <summary>
    /// True once every step was sent: with 3 unlock steps, a lantern count of 3 or more.
    /// </summary>
    public bool AtLastStep => CurrentStep >= UnlockRules.unlockSteps.Length;

    protected override bool EvalMustExpress()
    {
        // While lanterns remain and the availability ticond passes, expression is forced whatever
        // the base rules decide.
        if (!AtLastStep && IsTicondsOk) return true;
        return base.EvalMustExpress();
    }

    OisterBuilding GetBuildingBanquet()
    {
        OisterBuilding ret = OisterBuilding.getBuilding(signBanquet);
        if (ret == null) Debug.LogWarning("no banquet present ?");
        return ret;
    }

    /// <summary>
    /// Returns the last satisfied feast before the first unsatisfied one, assuming they unlock in
    /// order: with entries 0 and 1 satisfied and entry 2 not, it returns entry 1. It returns null
    /// when entry 0 is unsatisfied or when every entry is satisfied. It needs at least one entry.
    /// </summary>
    DialogsActivity DialogToDeclaim
    {
        get
        {
            if (!dialogFeasts[0].condev.IsSatisfied)
                return null;

            for (int i = 1; i < dialogFeasts.Length; i++)
                if (!dialogFeasts[i].condev.IsSatisfied)
                    return dialogFeasts[i - 1];

            return null;
        }
    }


    protected override void reactLordPresence(bool presence)
    {
        base.reactLordPresence(presence);
        refreshState();
    }

    void refreshState()
    {
        refreshPopcorn();
        updateBuildingDisplayCount();
    }

    public void onBuildingCountChanged(OisterBuilding justConstructed)
    {
        //main event
        onBuildingConstructed?.Invoke();
        // The event is raised before the marker and counter refresh.
        refreshState();
    }

    protected override void OnTicondStateChanged(bool ticondOk)
    {
        base.OnTicondStateChanged(ticondOk);
        updateBuildingDisplayCount();
    }

    void refreshPopcorn()
    {
        // The ready marker follows the ticond state, so it switches back to default as soon as the
        // ticond fails.
        if (IsTicondsOk) building.callPopcornMarker(pop_ready);
        else building.callPopcornMarker(pop_default);
    }

    protected override void evalOverrides()
    {
        base.evalOverrides();
        if (AtLastStep)
        {
            string stump_txt = building.BuildingSignature.dialog_activity.stump_activity_allCollected;
            if (!string.IsNullOrEmpty(stump_txt)) pileOverrideDialog(stump_txt);
        }
    }

    protected override void evalInterruptions()
    {
        base.evalInterruptions();
        if (AtLastStep) pileInterruption("sent all lanterns");
    }

    protected override IEnumerator ExecBuildingActivity()
    {
        HideLanternReady();
        Terbosity.flow("lantern", "activity.lantern is sending a lantern # " + CurrentStep);

        building.callPopcornMarker(pop_launch);

        yield return new WaitForSeconds(timeBeforeImmigrants);

        // Read before incrLanternStep, so the video belongs to the step being sent and not the
        // next one.
        DataAnimatic anim = RulesStep.animatic;

        if (anim == null)
        {
            Debug.LogError("no anim preset for this lantern ? check scriptable of lantern rules");
            yield break;
        }

        PostOffice.fetchPost("PO&cine").sendPostcard("arr_lantern_" + anim.AnimaticUid, true);

        //fade to black before playin
        yield return CircleFadeTransition.instance.execFadeToSelection(false);


        // The step advances only after the fade, so CurrentStep and RulesStep name the next step
        // from here on.
        GlobalVillageFeatures.Instance.incrLanternStep();

        new TicoutPlayVideo()
        {
            animatic = anim,
            miome = "village_common",
            arrival = string.Empty
        }.Execute();
    }

    IEnumerator execImmigrants()
    {
        yield return new WaitForSeconds(timeBeforeImmigrants);

        OisterImmigrants imm = GameObject.FindAnyObjectByType<OisterImmigrants>();
        if (imm != null) yield return imm.evtLanternLaunched(CurrentStep);

        // The banquet only follows from the second step onward; CurrentStep is read after the
        // immigrants have reacted.
        if (CurrentStep > 1) yield return ExecBanquet();
    }

    IEnumerator ExecBanquet()
    {
        OisterBuilding banq = GetBuildingBanquet();
        // GetBuildingBanquet already warns when no banquet exists; the marker, sage and feast
        // dialog are then all skipped.
        if (banq == null) yield break;

        banq.callPopcornMarker("banquet.portal.fiesta");
        Transform pivot = banq.getSpecificPivot("sage");
        if (pivot != null)
        {
            BrainCritterTiny tSage = null;
            new TinySpawner(TinySignature.IdentitySub, this.transform).fetch(spawned => tSage = spawned);

            // The spawner delivers the tiny through its callback, so this waits for the callback
            // first and then for the tiny's delayed readiness before placing it.
            yield return new WaitUntil(() => tSage != null);
            yield return new WaitUntil(() => tSage.IsReadyDelayed);

            tSage.spawnAt(pivot.position);
        }

        DialogsActivity dao = DialogToDeclaim;
        if (dao != null) yield return TiniesDialogMgr.Instance.callDialogByUidAsync(dao.feast);
    }

    public void updateBuildingDisplayCount()
    {
        int bcnt = (int)SaveViewEvents.LanternThresholdCount;
        numBuildingsDisplayer.setCounterValue(bcnt);

        // The counter always shows the threshold count. The lantern UI is updated only for a
        // constructed building with steps left, because DisplayLanternCount indexes the current
        // step.
        if (building.IsStateConstructed && !AtLastStep)
            DisplayLanternCount(bcnt);
    }

    void DisplayLanternCount(int thresholdCount)
    {
        LanternCountUI lanternCountUI = GameObject.FindAnyObjectByType<LanternCountUI>();
        if (lanternCountUI != null)
        {
            // Building count required by the current step, shown against the threshold count.
            uint oisifs = UnlockRules.unlockSteps[CurrentStep].numBuildingsToUnlockStep;
            lanternCountUI.UpdateLanternUI(thresholdCount, (int)oisifs, 0f, 5f);
        }
    }

    void HideLanternReady()
    {
        GameObject.FindAnyObjectByType<LanternCountUI>().OnLanternLaunched(0f);
    }

    public override string stringify()
    {
        string ret = base.stringify();
        if (SaveMgr.HasSave) ret += "\ncurrent lantern step: " + CurrentStep;
        return ret;
    }

    public static uint GetOisifCount()
    {
        // Returns 0 outside play mode; otherwise returns the tinies required by every step already
        // sent.
        if (!Application.isPlaying) return 0u;
        return CountOisifPanel(GlobalVillageFeatures.Instance.lanternCount);
    }

    public static uint CountOisifPanel(uint whatStep)
    {
        DataLanternUnlocks lanternSys = GuardianData.getLanternRules();

        // Capped at the number of steps: with steps needing 2, 3 and 5 tinies, whatStep 2 returns
        // 5, and whatStep 10 returns 10.
        int imax = Mathf.Min(lanternSys.unlockSteps.Length, (int)whatStep);

        uint ret = 0;
        for (int i = 0; i < imax; i++)
            ret += lanternSys.unlockSteps[i].numTiniesToUnlock;

        return ret;
    }
}
