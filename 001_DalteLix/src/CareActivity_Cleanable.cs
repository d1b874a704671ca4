/*
 * A cleanable object whose soil visuals and QTE count are kept on an attached
 * OisterMinigame_Cleanable, reached through the base minigame field. MakeAvailable raises the soil
 * level when the object is not yet active and sets the QTE repetitions to the level, or to 1 on a
 * first soiling. While the object is active, SoilingLogic raises the level on each new cycle and
 * otherwise redraws the current level.
 */
using UnityEngine;
using FMODUnity;

/// <summary>
/// Gere l'activite de nettoyage d'un objet salissable
/// </summary>
public class CareActivity_Cleanable : CareActivityChores
{
    /// <summary>
    /// A hard cast: a minigame of another type throws InvalidCastException, and a null minigame
    /// gives null.
    /// </summary>
    OisterMinigame_Cleanable minigameCleanable => (OisterMinigame_Cleanable)minigame;

    protected override void validateDataInEditor()
    {
        base.validateDataInEditor();

        if (minigameCleanable != null)
            this.SoilLevelMax = minigameCleanable.SoilVisualLenght;

    }
    protected override void setupInternalEarly()
    {
        if (HardLock) return;

        base.setupInternalEarly();

        activityType += "CleanableObject";

        TinyFacebook.sub<CareActivity_Cleanable>(this);
    }

    public override bool InitializeObject()
    {
        // Returns false without calling the base.
        return false;
    }

    public override bool IsVillageActive()
    {
        return base.IsVillageActive();
    }

    // Initialize Soiling Activity
    public override bool InitializeSoiling() { return base.InitializeSoiling(); }

    [ContextMenu("Make Activity Available")]
    public override void MakeAvailable()
    {
        if (!isVillageActive)
            IncSoilLevel();

        SetupMinigameQTE();

        base.MakeAvailable();
    }

    protected virtual void SetupMinigameQTE()
    {
        // Read before base.MakeAvailable sets the flag, so a first soiling asks for 1 QTE, while
        // an object that is already active asks for as many as the integer value of its level.
        int qte = isVillageActive ? (int)Level : 1;

        if(minigame_qte != null)
        {
            var seqqte = minigame_qte.GetSequentialQTEController();
            if (seqqte) seqqte.Repeat = qte;
        }

        if (minigameCleanable != null)
            minigameCleanable.Qte_needed = qte;
    }

    protected override bool SoilingLogic()
    {
        // An object that is not active is never soiled here.
        if (!IsVillageActive())
            return false;

        if (IsNewCycle())
        {
            IncSoilLevel();
        }
        else
        {
            ShowAllSoilLevelVisuals(this.Level);
        }

        return true;
    }

    /// <summary>
    /// Passes the level as an int; the minigame then shows only the visual at index level - 1.
    /// </summary>
    protected override void ShowAllSoilLevelVisuals(SoilLevel level) => minigameCleanable.ShowAllSoilLevelVisuals((int)level);

    protected override void HideAllSoilLevelVisuals() => minigameCleanable.HideAllSoilLevelVisuals();

    public override void OnActivitySuccess()
    {
        base.OnActivitySuccess();
    }

    public override void OnActivityStop()
    {
        base.OnActivityStop();
    }

    protected override string getStamp() { return "[CareActivity Cleanable] "; }
}
