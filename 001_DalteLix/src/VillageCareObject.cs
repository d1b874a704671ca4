/*
 * Base classes for village care objects that are shown only while an unlock rule holds.
 * VillageCareActivable evaluates its configured UnlockCondition in IsUnlock and stores each
 * intermediate result in read-only inspector fields. MakeAvailable and MakeUnavailable switch its
 * GameObject, decor objects and the two find triggers, and trigger subscription is delayed one
 * second after the object becomes available. VillageCareActivity adds a happiness reward, a
 * completion callback and routing of activation and stop through CareActivitiesShowManager.
 */
using System;
using UnityEngine;

public abstract class VillageCareActivable : VillageCareObject
{
    [Serializable]
    public class UnlockConditionData
    {
        [Tooltip("Defini la maniere dont cet activity sera debloquer")]
        public UnlockCondition unlockCondition;
        [Tooltip("C'est apres avoir debloquer cet element que cet activity pourra etre available dans le village")]
        public TinyIdentity triggerMerlie;
        [Tooltip("C'est apres avoir debloquer ce Giga que cet activity pourra etre available dans le village")]
        public OisterGiga.Giga triggerGiga;
        /// <summary>
        /// These flags are outputs written by IsUnlock for display, not settings.
        /// </summary>
        [ReadOnly] public bool merlieRecruited;
        [ReadOnly] public bool merlieAsLandlord;
        [ReadOnly] public bool has_postcard;
        [ReadOnly] public bool isUnlock;
    }

    public enum UnlockCondition
    {
        Always,
        MerlieRecruited,
        MerlieAsLandlord,
        GigaUnlocked,
        EncyclopediaUnlocked,
        Never
    }

    [Header("CareActivable Common")]
    [SerializeField] private UnlockConditionData unlock;

    #region Find
    [Tooltip("Declencheur de ce CareActivable, il est preferable de n'en referencer qu'un seul")]
    [SerializeField] protected OisterCareTrigger trigger;

    [Tooltip("Declencheur de ce CareActivable, il est preferable de n'en referencer qu'un seul")]
    [SerializeField] protected ZopoCareTrigger zopoTrigger;
    #endregion

    #region Take
    [Tooltip("Reference aux Decors de ce CareActivable. Laisser vide pour pas de decor. Seront afficher uniquement lorsque cet activable sera disponible dans le village, et inversement")]
    [SerializeField] protected GameObject[] decors;
    #endregion

    private Action<VillageCareActivable> onActivation;
    public Action<VillageCareActivable> OnActivation { get => onActivation; set => onActivation = value; }

    public virtual bool CanBeUnlocked()
    {
        return true;
    }

    public virtual bool IsUnlock()
    {
        // Every status flag is reset before the checks so the inspector shows only this
        // evaluation. merlieRecruited is filled in even for conditions that do not use it.
        this.unlock.isUnlock = false;
        this.unlock.merlieRecruited = Encyclopedia.Instance.Contains(this.unlock.triggerMerlie);
        this.unlock.merlieAsLandlord = false;
        this.unlock.has_postcard = false;

        // When CanBeUnlocked is false, the method returns false with isUnlock left false.
        if (!CanBeUnlocked())
        {
            return false;
        }

        switch(this.unlock.unlockCondition)
        {
            // Both conditions mean the same check: the trigger merlie is in the Encyclopedia.
            case UnlockCondition.MerlieRecruited:
            case UnlockCondition.EncyclopediaUnlocked:
                this.unlock.isUnlock = this.unlock.merlieRecruited;
                break;
            case UnlockCondition.MerlieAsLandlord:
                SignatureBuilding signatureBuilding = (GuardianData.getSignatureByIdentity(this.unlock.triggerMerlie) as SignatureTiny).building;
                // There is no break, so if several buildings share the signature, the last one
                // enumerated decides merlieAsLandlord.
                foreach(OisterBuilding building in TinyFacebook.getGroup<OisterBuilding>())
                {
                    if(building.BuildingSignature == signatureBuilding)
                    {
                        this.unlock.merlieAsLandlord = building.HasLandlordInPlace;
                    }
                }
                // The merlie must be both recruited and the landlord of its own signature
                // building.
                this.unlock.isUnlock = this.unlock.merlieRecruited && this.unlock.merlieAsLandlord;
                break;
            case UnlockCondition.GigaUnlocked:
                // An enum concatenated with a string uses its member name, so the key is "giga-"
                // followed by triggerGiga's name.
                string key = "giga-" + this.unlock.triggerGiga;
                this.unlock.has_postcard = SaveViewEvents.PostGlobals.hasPostcard(key);
                this.unlock.isUnlock = this.unlock.has_postcard;
                break;
            case UnlockCondition.Always:
                this.unlock.isUnlock = true;
                break;
            // Never, and any value not listed, leaves isUnlock false.
            case UnlockCondition.Never:
            default:
                break;
        }

        return this.unlock.isUnlock;
    }

    public override void MakeAvailable()
    {
        // The GameObject is activated first because InitializeObject and the StartCoroutine call
        // below need an active object.
        gameObject.SetActive(true);
        InitializeObject();

        base.MakeAvailable();
        ShowVisuals(true);

        StartCoroutine(MakeAvailableDelayed());
    }
    System.Collections.IEnumerator MakeAvailableDelayed()
    {
        // The one-second wait uses scaled time. Deactivating the GameObject stops this coroutine,
        // so if MakeUnavailable runs within that second, the triggers are never subscribed.
        yield return new WaitForSeconds(1.0f);
        trigger?.SubActivity(this);
        zopoTrigger?.SubActivity(this);
    }

    public override void MakeUnavailable()
    {
        base.MakeUnavailable();
        ShowVisuals(false);

        // Triggers stop being findable before the GameObject is deactivated. Either trigger
        // reference may be empty.
        trigger?.SetFindable(false);
        zopoTrigger?.SetFindable(false);

        gameObject.SetActive(false);
    }

    protected virtual void ShowVisuals(bool value)
    {
        foreach (var decor in this.decors)
        {
            // The null-conditional skips null slots in the array, so decors can contain empty
            // entries.
            decor?.SetActive(value);
        }
    }

    public override bool Freeze()
    {
        // Triggers become unfindable only when the base Freeze returns true, but the method
        // returns isVillageActive, not that result.
        if (base.Freeze())
        {
            trigger?.SetFindable(false);
            zopoTrigger?.SetFindable(false);
        }

        return isVillageActive;
    }

    public override bool UnFreeze()
    {
        if (base.UnFreeze())
        {
            zopoTrigger?.SetFindable(true);
            trigger?.SetFindable(true);
        }

        return isVillageActive;
    }

    public virtual void Activation()
    {
        // Invokes whatever OnActivation callback was assigned; nothing happens if none was.
        OnActivation?.Invoke(this);
    }

    protected virtual void Desactivation()
    {

    }

    public virtual void CrossInActivityZone()
    {
    }

    public virtual void CrossOutActivityZone()
    {
    }

}

public abstract class VillageCareActivity : VillageCareActivable
{
    [Header("CareActivity Common")]

    [Tooltip("Quantité d'happiness que cette activité ajoutera à la barre du village")]
    [SerializeField] protected HappinessPower happinessPower = HappinessPower.low;
    [SerializeField] protected bool showHappinessVFX = true;

    private Action<VillageCareObject> onComplete;
    public Action<VillageCareObject> OnComplete { get => onComplete; set => onComplete = value; }

    #region Run Behavior
    protected override void setupInternalEarly()
    {
        base.setupInternalEarly();

        // A hard-locked activity is not registered with TinyFacebook, so group lookups there will
        // not include it.
        if (this.HardLock)
            return;

        TinyFacebook.sub(this);
    }
    #endregion

    #region Freeze and UnFreeze

    public override bool Freeze()
    {
        // base.Freeze here is VillageCareActivable.Freeze, which returns isVillageActive, so the
        // GameObject is deactivated when isVillageActive is true after freezing.
        if (base.Freeze())
        {
            gameObject.SetActive(false);
        }

        return isVillageActive;
    }

    public override bool UnFreeze()
    {
        // Mirrors Freeze: the VillageCareActivable result is isVillageActive, and when it is true
        // the GameObject is reactivated.
        if (base.UnFreeze())
        {
            gameObject.SetActive(true);
        }

        return isVillageActive;
    }
    #endregion

    #region Activity
    public virtual void OnActivitySuccess()
    {
        // increase village happiness
        VillageHappiness.Instance.IncHappinessBar(happinessPower, transform.position, this.showHappinessVFX);
        this.OnComplete?.Invoke(this);
    }

    public virtual void OnActivityStop()
    {
        // Stopping goes through Desactivation, which tells CareActivitiesShowManager to stop this
        // activity.
        Desactivation();
    }

    public override void Activation()
    {
        // The show manager starts the activity before the base invokes OnActivation, so listeners
        // see an activity that is already running.
        CareActivitiesShowManager.Instance.RunActivity(this);

        base.Activation();
    }

    protected override void Desactivation()
    {
        // StopActivity runs before the base Desactivation, which is empty in VillageCareActivable.
        CareActivitiesShowManager.Instance.StopActivity(this);

        base.Desactivation();
    }

    #endregion
}
