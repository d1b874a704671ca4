/*
 * A pantry chore that gets dirty through a per-cycle percentage roll and is finished through an
 * external QTE. SoilingLogic shows every soil prop and stays available while already active;
 * otherwise a new cycle plus a winning roll raises the level and makes it available, and any other
 * case hides the props and makes the trigger unfindable. Activation hooks the QTE's success and
 * failure events once and launches it, and both outcomes end the activity and remove the hooks.
 */
using UnityEngine;
using DalteLix.Fader;

/// <summary>
/// Gere l'activiter de nettoyage du frigo
/// </summary>
public class CareActivity_CleanPantry : CareActivityChores
{
    #region [Region] Fields

    [Tooltip("Capacité[%] de cet objet à se salir à chaque cycle")]
    [Range(0, 100), SerializeField] private uint soilability = 30;
    [Tooltip("Random Number Generated, utilisé pour salir cet objet en fonction de son soilability")]
    [SerializeField, ReadOnly] private int soilabilityDiceRoll = -1;

    [Header("CleanPantry QTE References")]
    [Tooltip("QTE behavior")]
    [SerializeField] protected QTE qte;

    [Header("References & Params")]
    [Tooltip("Visuels des differents props de saletés pour cet activité")]
    [SerializeField] private GameObject[] soilProps;

    /// <summary>
    /// Makes sub add the QTE handlers at most once and lets unsub remove them only if they were
    /// added.
    /// </summary>
    private bool hasSub = false;
    #endregion

    #region [Region] Methods

    protected override void validateSource(bool force)
    {
        base.validateSource(force);
    }

    protected override void validateDataInEditor()
    {
        // The soil level maximum follows the number of props, with 1 as a floor when the array is
        // empty.
        this.SoilLevelMax = (soilProps.Length > 0) ? soilProps.Length : 1;
    }

    protected override void setupInternalEarly()
    {
        // Without the village care, neither the base setup nor registration runs.
        if (HardLock) return;

        base.setupInternalEarly();

        // Appends to whatever activityType the base setup left.
        activityType += "CleanPantry";

        TinyFacebook.sub<CareActivity_CleanPantry>(this);
    }

    public override bool InitializeObject()
    {
        base.InitializeObject();
        // The base result is discarded; only the InitializeSoiling result is returned.
        return InitializeSoiling();
    }

    [ContextMenu("Force Activity Available")]
    private void ForceAvailable()
    {
        isVillageActive = true;
        SoilingLogic();
    }

    [ContextMenu("Force Activity Unavailable")]
    private void ForceUnavailable()
    {
        HideAllSoilLevelVisuals();
        MakeUnavailable();
    }

    public override void MakeAvailable()
    {
        base.MakeAvailable();
    }

    public override void MakeUnavailable()
    {
        base.MakeUnavailable();
    }

    #region [Region] SoilageLogic

    protected override bool SoilingLogic()
    {
        if (isVillageActive)
        {
            ShowAllSoilLevelVisuals(Level);
            MakeAvailable();
            return true;
        }
        else if (!isVillageActive)
        {
            // A roll is made only on a new cycle.
            if (IsNewCycle() == true)
            {
                if(TryIncSoil() == true)
                {
                    MakeAvailable();
                    return true;
                }
            }
        }

        // Reached when the cycle is not new or the roll failed.
        HideAllSoilLevelVisuals();
        trigger?.SetFindable(false);
        return false;
    }

    private bool TryIncSoil()
    {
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

    #region Events

    public override void Activation()
    {
        base.Activation();
        if(qte != null)
        {
            // Hooking the events before Launch means an outcome raised during Launch still reaches
            // the handlers.
            this.sub();
            qte.Launch();
        }
    }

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

    protected virtual void OnQteSuccess()
    {
        OnActivitySuccess();
    }

    protected virtual void OnQteFail()
    {
        OnActivityStop();
    }

    public override void OnActivitySuccess()
    {
        base.OnActivitySuccess();
        // Removing the handlers here keeps a later launch of the same QTE from calling this
        // activity again.
        this.unsub();
    }

    public override void OnActivityStop()
    {
        base.OnActivityStop();
        this.unsub();
    }

    public override void ClearSoil()
    {
        base.ClearSoil();
    }
    #endregion

    #region Visuels

    protected override void ShowAllSoilLevelVisuals(SoilLevel level)
    {
        // Every prop is switched together, whatever the level.
        foreach (GameObject prop in soilProps)
        {
            prop.SetActive(true);
        }
    }

    protected override void HideAllSoilLevelVisuals()
    {
        foreach (GameObject prop in soilProps)
        {
            prop.SetActive(false);
        }
    }
    #endregion
    protected override string getStamp() { return "[CareActivity CleanPantry] "; }
    public override string stringify()
    {
        string baseStr = base.stringify();
        string leaf = "\nsoilability? " + soilability +
            "\nsoilabilityDiceRoll? " + soilabilityDiceRoll;

        return baseStr + leaf;
    }
    #endregion
}
