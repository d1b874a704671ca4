using System;
using UnityEngine;
using fwp.save;
using fwp.industries.facebook;

public abstract class CareActivityEvent : CareActivityAnimated, iTiniesSavable, IFacebook
{
    // VillageParams
    [Serializable]
    // Definir ici les conditions pour que cet Evenement de Village se joue lorsqu'on arrive dans le village
    public struct VillageParams
    {
        [Tooltip("Cycle de progression de l'aventure")]
        public uint cycle;
        [Tooltip("Nombre de Populous (oisifs + landlords) qui peuplent le village")]
        public uint populous;
        [Tooltip("Nombre de Oisifs qui peuplent le village")]
        public uint oisifs;

        public VillageParams(uint _cycle, uint _populous, uint _oisifs)
        {
            cycle = _cycle;
            populous = _populous;
            oisifs = _oisifs;
        }
    }

    private bool alreadyDone;//Event completion



    [Tooltip("Conditions to make this Event Available")]
    public VillageParams eventVillageParams = new VillageParams(1, 3, 3);

    [SerializeField]
    [ReadOnly]
    private VillageParams currentVillageParams;



    [SerializeField]
    private string postcardId;


    public abstract void LaunchLogic();

    // Save
    #region Save

    TaveUnlockable save => SaveBlob as TaveUnlockable;

    public override iTinyBlob createBlob()
    {
        return new TaveUnlockable(this, false);
    }
    #endregion Save

    /// <summary>
    /// The pile stays locked while the village is active, which for the base class means soiled or
    /// running.
    /// </summary>
    public bool isLockingPile() // Mechanism to avoid player being in a minigame and changing Village.
    {
        return IsVillageActive();
    }

    public bool IsDone => alreadyDone;

    /// <summary>
    /// Init things !
    /// </summary>
    /// <returns></returns>
    public override bool InitializeObject()
    {
        currentVillageParams.cycle = GlobalVillageFeatures.Instance.villageTimeCycle;
        currentVillageParams.populous = SaveViewEvents.CountPopulationGiga();
        currentVillageParams.oisifs = SaveViewEvents.CountOisif();

        return base.InitializeObject();
    }

    /// <summary>
    /// Fonction qui permet de Make Available cet Evenement s'il remplit certaines conditions (GameDev Stuff)
    /// A appeler a l'initialisation de la Pile Village. Cycle, PopulousCount, OisifsCount...
    /// </summary>
    public virtual bool TryToMakeAvailableThisEvent()
    {
        // Current values must be refreshed before the checks below compare them with
        // eventVillageParams.
        InitializeObject(); //Init Variable Depending on Current Village State (Cycle, Populous, Oisif...)

        if (!HasEnoughCycle()) return false;
        if (!HasEnoughPopulous()) return false;
        if (!HasEnoughOisifs()) return false;
        if (!IsUnlock()) return false;
        // An event whose postcard was already sent never comes back.
        if (HasPostcard()) return false;

        // ACTIVATE WHEN ENOUGH STUFF
        gameObject.SetActive(true);
        // The object is activated first, since MakeAvailable may start coroutines.
        MakeAvailable();

        return true;
    }

    bool HasPostcard()
    {
        return SaveViewEvents.PostVillage.hasPostcard(postcardId);
    }

    bool HasEnoughCycle()
    {
        return currentVillageParams.cycle >= eventVillageParams.cycle;
    }

    bool HasEnoughOisifs()
    {
        return currentVillageParams.oisifs >= eventVillageParams.oisifs;
    }

    bool HasEnoughPopulous()
    {
        return currentVillageParams.populous >= eventVillageParams.populous;
    }

    public override void Activation()
    {
        base.Activation();
    }

    public override void OnActivitySuccess()
    {
        base.OnActivitySuccess();
    }

    public override void OnActivityStop()
    {
        base.OnActivityStop();

        // The postcard is sent on any stop, including one without success.
        SendEventCompletionPostcard();
        
        alreadyDone=true;
    }

    protected void SendEventCompletionPostcard()
    {
        SaveViewEvents.PostVillage.sendPostcard(postcardId, true);
    }

    public override string stringify()
    {
        var text = base.stringify();

        if(save != null)
            text +=
            "\nalreadyDone? " + alreadyDone
            ;

        return text;
    }
}
