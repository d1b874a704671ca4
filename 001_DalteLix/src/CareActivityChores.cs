/*
 * Chores are care activities whose state is a saved soil level and the village cycle of its last
 * change. IncSoilLevel raises the level by one, up to SoilLevelMax, and stamps the current cycle.
 * ClearSoil resets the level to None, hides the visuals, makes the activity unavailable and raises
 * onChoresDone. Winning the minigame clears the soil through OnActivitySuccess, and the inherited
 * cooldown is replaced by an empty routine, so on stop the trigger stays findable only while
 * soiled. Subclasses supply SoilingLogic and the show and hide visuals, and set SoilLevelMax in
 * validateDataInEditor, because the base sets it back to 0.
 */
using System;
using UnityEngine;
using fwp.save;
using fwp.industries.facebook;

public abstract class CareActivityChores : CareActivityAnimated, iTiniesSavable, IFacebook
{
    //////////////////
    /// Parameters
    //////////////////
    [Header("Chores Parameters")]
    [SerializeField]
    [ReadOnly]
    private int _soilLevelMax;

    [Tooltip("Permet de savoir si cette corvee a ete faite lors de ce passage dans le village")]
    [SerializeField]
    [ReadOnly]
    private bool isDone = false;

    public enum SoilLevel
    {
        None,
        Slight,
        Moderate,
        Heavy,
        Extreme
    }

    protected int SoilLevelMax { get => _soilLevelMax; set => _soilLevelMax = value; }
    /// <summary>
    /// Reads 0 when GlobalVillageFeatures has no instance, so IsNewCycle is then always false.
    /// </summary>
    private uint CurrentCycle { get => GlobalVillageFeatures.Instance == null ? 0 : GlobalVillageFeatures.Instance.villageTimeCycle; }
    public bool IsDone { get => isDone; }

    protected override void setupInternalEarly()
    {
        base.setupInternalEarly();

        if (!HardLock)
        {
            activityType = "Chores_";

            TinyFacebook.sub<CareActivityChores>(this);
        }

        validateDataInEditor();
    }

    protected override void validateSource(bool force)
    {
        base.validateSource(force);

        validateDataInEditor();
    }

    protected override void validateInstance(bool force)
    {
        base.validateInstance(force);

        validateDataInEditor();
    }

    /// <summary>
    /// Called on early setup and on both validations. If an override leaves the value at 0,
    /// IncSoilLevel never changes the saved level, because no level is below 0.
    /// </summary>
    protected virtual void validateDataInEditor()
    {
        SoilLevelMax = 0;
    }

    public Action<CareActivityChores> onChoresDone;

    /// <summary>
    /// Called by Owner when SoilingLogic Success
    /// </summary>
    /// <returns>Return True if successfuly soiled</returns>
    public virtual bool InitializeSoiling()
    {
        return SoilingLogic();
    }

    /// <summary>
    /// Check For Soiling and manage Soiling Level Validity
    /// </summary>
    /// <returns>True si ce logement est pret a etre utilise. False Sinon.</returns>
    protected abstract bool SoilingLogic();

    public override bool IsVillageActive()
    {
        if (save == null)
            return false;

        // Active in the village only while soiled above None. Without a save blob the activity
        // counts as inactive.
        isVillageActive = Level > 0;

        return isVillageActive;
    }

    /// <summary>
    /// Replaces the base handler, so no cooldown starts; clearing the soil makes the activity
    /// unavailable instead.
    /// </summary>
    protected override void OnGameWon()
    {
        OnActivitySuccess();
    }

    /// <summary>
    /// Does nothing, so isSleeping is never set for chores, and an Activation without a minigame
    /// starts no cooldown.
    /// </summary>
    protected override System.Collections.IEnumerator ResetRoutine()
    {
        yield return null;
    }

    public override void Activation()
    {
        base.Activation();
    }

    public override void OnActivitySuccess()
    {
        base.OnActivitySuccess();

        ClearSoil();
    }

    public override void OnActivityStop()
    {
        base.OnActivityStop();

        //--- Reactivate Trigger if this corvee has been denied && still soiled
        if (Level > 0)
            trigger?.SetFindable(true);
        else
            trigger?.SetFindable(false);
    }

    protected virtual bool IsNewCycle()
    {
        // Example: last soil cycle 3 and current cycle 4 gives true; with equal cycles it gives
        // false.
        return LastCycle < CurrentCycle;
    }

   protected abstract void ShowAllSoilLevelVisuals(SoilLevel level);
   protected abstract void HideAllSoilLevelVisuals();
   
    protected virtual void IncSoilLevel()
    {
        if (save != null)
        {
            // Example: with SoilLevelMax 3 and Level Moderate (2), IncLevel is 3 and 2 < 3, so the
            // save becomes Heavy with this cycle. At Heavy, IncLevel clamps to 3 again, the save
            // is left unchanged and the Heavy visuals are shown again.
            var IncLevel = Mathf.Clamp((int)Level + 1, 1, SoilLevelMax);

            if ((int)Level < SoilLevelMax)
            {
                ChangeSoilLevel(IncLevel);
                ChangeSoilCycle(CurrentCycle);

                SaveMgr.SaveRuntime?.setDirty();
            }

            ShowAllSoilLevelVisuals((SoilLevel)IncLevel);
        }
        else
        {
            // Without a save, only the Slight visuals are shown and nothing is stored.
            ShowAllSoilLevelVisuals(SoilLevel.Slight);
        }

        isDone = false;
    }

    public virtual void ClearSoil()
    {
        if ((int)Level != 0)
            ChangeSoilLevel((int)SoilLevel.None);

        // The cycle is stamped and the save marked dirty even when the level was already None.
        ChangeSoilCycle(CurrentCycle);
        SaveMgr.SaveRuntime?.setDirty();

        HideAllSoilLevelVisuals();

        MakeUnavailable();

        isDone = true;

        onChoresDone?.Invoke(this);
    }

    //---------------------------------------
    // Save
    //---------------------------------------
    #region Save

    [Serializable]
    public class ChoresSaveData : TaveBlobBase
    {
        public uint soilLevel;
        public uint lastSoilCycle;

        public ChoresSaveData(iSaveSerializer serializer) : base(serializer) { }
    }

    /// <summary>
    /// Null until a ChoresSaveData blob is attached; IncSoilLevel, IsVillageActive and stringify
    /// check for it.
    /// </summary>
    protected ChoresSaveData save => SaveBlob as ChoresSaveData;

    public override iTinyBlob createBlob()
    {
        return new ChoresSaveData(this);
    }

    /// <summary>
    /// Represent Soil Number Of Iteration, 0 litteraly is Not Soiled.
    /// </summary>
    protected SoilLevel Level => (SoilLevel)(int)save.soilLevel;

    protected virtual void ChangeSoilLevel(int value)
    {
        save.soilLevel = (uint)value;
    }

    protected uint LastCycle => save.lastSoilCycle;

    protected virtual void ChangeSoilCycle(uint value)
    {
        save.lastSoilCycle = value;
    }

    #endregion Save

    ///////////////
    /// Debug
    ///////////////
    protected override string getStamp()
    {
        return "[CareActivity Chores] ";
    }

    public override string stringify()
    {
        var text = base.stringify();

        text += "\n[CHORES]";

        if (save != null)
        {
            text += "\nsave.lastSoilCycle? " + save.lastSoilCycle +
                string.Format("\nsave.soilLevel? {0} ({1})", save.soilLevel, (SoilLevel)(int)save.soilLevel);
        }

        text += "\nsoilLevelMax? " + SoilLevelMax +
            "\ncurrentCycle? " + CurrentCycle +
            "\n--" +
            "\nisDone? " + isDone;

        return text;
    }
}
