/*
 * A building chore that gets dirty through a per-cycle percentage roll and is cleaned through a
 * QTE. SoilingLogic first records the village cycle when none is stored; on later calls it either
 * rolls on a new cycle or, if already active, redraws the props and stays available. Making it
 * available flags the parent building's activity as soiled and not findable, and making it
 * unavailable reverses both. A QTE success plays a rub sound and a Clean VFX trigger, waits, then
 * plays the final sound and runs the base success.
 */
using UnityEngine;
using FMODUnity;
using System.Collections;
using DalteLix.Fader;

/// <summary>
/// Gere l'activite de nettoyage d'un batiment sali
/// </summary>
public class CareActivity_Soilable : CareActivityChores
{

    #region [Region] Fields

    [Tooltip("Capacité[%] de cet objet à se salir à chaque cycle")]
    [Range(0, 100), SerializeField] private uint soilability = 30;
    [Header("Debug")]
    [Tooltip("Random Number Generated, utilisé pour salir cet objet en fonction de son soilability")]
    [SerializeField, ReadOnly] private int soilabilityDiceRoll = -1;

    [Header("Soilable QTE References")]
    [Tooltip("QTE behavior")]
    [SerializeField] protected QTE qte;

    [Header("References & Params")]
    [Tooltip("Visuels des differents niveaux de saletés pour cet objet")]
    [SerializeField] private GameObject[] soilProps;
    [Tooltip("Reference au behavior principal de ce batiment. Remplis automatiquement")]
    [SerializeField, ReadOnly] private OisterBuilding building;

    [SerializeField] private Animator cleaningVfxAnimator;
    [SerializeField] private StudioEventEmitter cleaningSfx;
    [SerializeField] private StudioEventEmitter cleaningSfx_rub;

    /// <summary>
    /// Seconds between the rub sound plus the Clean trigger and the final sound plus the base
    /// success.
    /// </summary>
    [SerializeField] private float timeBetweenVfxAndSuccess = 2f;

    private bool hasSub = false;
    #endregion

    #region [Region] Methods
    [ContextMenu("Force to Re-Initialize")]
    public void ForceInit() => InitializeObject();

    [ContextMenu("Force to Re-Initialize with a new Cycle")]
    public void ForceInitWithNewCycle()
    {
        GlobalVillageFeatures.Instance.incrTimeCycleStep();
        InitializeObject();
    }

    protected override void validateDataInEditor()
    {
        // Keeps SoilLevelMax equal to the prop count; a null array leaves it unchanged.
        if (soilProps != null && soilProps.Length != this.SoilLevelMax)
            this.SoilLevelMax = this.soilProps.Length;

        if (building == null)
            building = GetComponentInParent<OisterBuilding>(true);
    }

    protected override void setupInternalEarly()
    {
        // Here the base setup runs before the HardLock check, and activityType is replaced rather
        // than appended.
        base.setupInternalEarly();
        if (HardLock) return;

        activityType = "SoilableBuilding";
        TinyFacebook.sub<CareActivity_Soilable>(this);
    }

    public override bool InitializeObject()
    {
        base.InitializeObject();
        return InitializeSoiling();
    }

    [ContextMenu("Force to Make Activity Available")]
    public void ForceMakeAvailable()
    {
        // MakeAvailable runs before IncSoilLevel, so the building is flagged as soiled before the
        // level rises.
        MakeAvailable();
        IncSoilLevel();
    }

    public override void MakeAvailable()
    {
        base.MakeAvailable();

        if (building == null) building = GetComponentInParent<OisterBuilding>(true);
        if (building.activity != null)
        {
            building.activity.IsBuildingSoil = true;
            building.activity.SetFindable(false);
        }
    }

    public override void MakeUnavailable()
    {        
        base.MakeUnavailable();

        // gerer le comportement du batiment pour l'activité d'update
        if (building == null) building = GetComponentInParent<OisterBuilding>(true);
        if (building.activity != null)
        {
            building.activity.IsBuildingSoil = false;
            building.activity.SetFindable(true);
        }
    }
    #region [Region] SoilageLogic

    protected override bool SoilingLogic()
    {
        // Checked first: with no stored cycle (0 or less) this call only records the current
        // village cycle and falls through to return false, even for an object that is already
        // active. Only later calls reach the roll or the active branch.
        if (LastCycle <= 0)
            ChangeSoilCycle(GlobalVillageFeatures.Instance.villageTimeCycle);

        else if (isVillageActive == false)
        {
            if (IsNewCycle() == true)
            {
                if (TryIncSoil() == true) // nouveau cycle, cet objet s'est sali
                {
                    MakeAvailable();
                    return true;
                }
            }
        }

        else if (isVillageActive == true)
        {
            ShowAllSoilLevelVisuals(this.Level);
            MakeAvailable();

            return true;
        }

        // Reached on the first pass, on a cycle that is not new, or on a failed roll; the soil
        // props are left as they are.
        trigger.SetFindable(false);
        return false;
    }

    private bool TryIncSoil()
    {
        // The integer overload gives 0 to 99 inclusive.
        int diceRoll = Random.Range(0,100);
        soilabilityDiceRoll = diceRoll;

        if (soilability > diceRoll)
        {
            IncSoilLevel();
            return true;
        }
        else return false;
    }
    #endregion

    #region Visuals

    protected override void ShowAllSoilLevelVisuals(SoilLevel level)
    {
        for (int i = 0; i < soilProps.Length; i++)
        {
            soilProps[i]?.SetActive(true);
        }
    }

    protected override void HideAllSoilLevelVisuals()
    {
        for (int i = 0; i < soilProps.Length; i++)
        {
            soilProps[i]?.SetActive(false);
        }
    }
    #endregion

    #region Minigame Overrides

    public override void Activation()
    {
        base.Activation();
        if(qte != null)
        {
            this.sub();
            qte.Launch();
        }
    }

    // qte called events

    protected virtual void sub()
    {
        if (this.hasSub) return;
        this.hasSub = true;

        qte.success += this.OnQteSuccess;
        qte.failure += this.OnQteFail;
    }

    protected virtual void unsub()
    {
        if (!this.hasSub) return;
        this.hasSub = false;

        qte.success -= this.OnQteSuccess;
        qte.failure -= this.OnQteFail;
    }

    protected virtual void OnQteSuccess() => this.OnActivitySuccess();

    // stop the activity and does not finish it
    protected virtual void OnQteFail() => this.OnActivityStop();

    public override void OnActivitySuccess()
    {
        // unsub runs at once while the base success waits for the coroutine, so the QTE handlers
        // are already gone during the delay. If the GameObject is deactivated during the wait, the
        // base success does not run.
        this.StartCoroutine(ActivitySuccess_delayed());

        this.unsub();
    }

    IEnumerator ActivitySuccess_delayed()
    {
        FmodWrapper.Wrapper.playEmitterSFX(cleaningSfx_rub,name);

        cleaningVfxAnimator?.SetTrigger("Clean");

        yield return new WaitForSeconds(timeBetweenVfxAndSuccess);

        FmodWrapper.Wrapper.playEmitterSFX(cleaningSfx, name);
        base.OnActivitySuccess();
    }

    public override void OnActivityStop()
    {        
        base.OnActivityStop();

        this.unsub();
    }
    #endregion

    protected override string getStamp() { return "[CareActivity Soilable] "; }
    public override string stringify()
    {
        var baseStr = base.stringify();

        var leaf = "\nsoilProps length? " + soilProps.Length +
            "\nsoilability? " + soilability +
            "\nsoilabilityDiceRoll? " + soilabilityDiceRoll;

        return baseStr + leaf ;
    }
    #endregion

}
