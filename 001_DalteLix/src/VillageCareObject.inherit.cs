/*
 * The base for village care objects. It holds the village-active flag that MakeAvailable sets and
 * MakeUnavailable clears, and that IsVillageActive, InitializeObject, Freeze and UnFreeze return
 * by default. HardLock is true whenever the village care is not present, and subclasses check it
 * to skip their setup.
 */
using UnityEngine;
using DalteLix.Newton;
using FMODUnity;
using DalteLix.Anify;

public abstract class VillageCareObject : TiniesVillageObject
{
    #region [Rengion] Field:

    [Tooltip("Indique si ce Care est actuellement actif dans le village ou non")]
    [SerializeField, ReadOnly]
    protected bool isVillageActive = false;

    #endregion

    #region [Region] Prop:

    public bool HardLock
    {
        get
        {
            return !IsVillageCarePresent;
        }
    }

    /// <summary>
    /// By default this only reports the flag; subclasses add registration and availability on top
    /// of it.
    /// </summary>
    public virtual bool InitializeObject() => IsVillageActive();

    public virtual bool IsVillageActive()
    {
        return isVillageActive;
    }


    [Header("CareObject Common")]
    [Tooltip("Indique la nature de cet object")]
    [SerializeField, ReadOnly] protected string activityType = "Care_";

    public virtual void MakeAvailable()
    {
        isVillageActive = true;
    }

    public virtual void MakeUnavailable()
    {
        isVillageActive = false;
    }

    /// <summary>
    /// Freeze and UnFreeze change nothing here; VillageProgressObject acts only when they return
    /// true.
    /// </summary>
    public virtual bool Freeze()
    {
        return isVillageActive;
    }

    public virtual bool UnFreeze()
    {
        return isVillageActive;
    }
    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.IsToggled(TerbositySection.care);
    }

    public override string stringify()
    {
        string baseStr = base.stringify();

        // HardLock is the negation of IsVillageCarePresent, so only one of these two lines is
        // appended.
        if (HardLock)
        {
            baseStr += "\nTHIS CARE OBJECT IS HARD LOCK";
        }
        if (IsVillageCarePresent)
        {
            baseStr += "\nVillage Care object is not lock";
        }

        baseStr += "\nActivityType: " + activityType;
        baseStr += stringifyFormatStatus(isVillageActive, "village.active");

        return baseStr;
    }
    #endregion
}
