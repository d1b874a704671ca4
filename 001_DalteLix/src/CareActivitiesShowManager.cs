/*
 * Decides which village care activities to open after each narrative step, and tracks the ones
 * currently running. A narrative tunnel ending calls onVillageNarrativeTunnelEnded, which takes a
 * population snapshot and may force or search for a village event or move the eggs to another
 * stage. It then either waits for that event's OnEventStop or asks each controller to open a
 * number of cares derived from the snapshot. The last time cycle handled is kept in the save blob
 * so a new cycle is still detected after reloading. RunActivity and StopActivity keep the running
 * list and refresh the construction bottom toolbar on every change, while HardLock blocks early
 * setup and launching when the village has no care present.
 */
using fwp.halpers;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DalteLix.Anify;
using DalteLix.Displayable;
using DalteLix.Factory;
using fwp.save;
using UnityEngine;
using UnityEngine.Events;

public class CareActivitiesShowManager : TiniesVillageObject, iTiniesSavable, fwp.save.iSaveSerializer
{
    /// <summary>
    /// Singleton assigned in build; a second instance destroys itself instead of replacing the
    /// first.
    /// </summary>
    public static CareActivitiesShowManager Instance;

    #region Gestion du lancement des Events

    /// <summary>
    /// Which narrative step just ended; LaunchVillageCareActivities_delayed picks a forced event,
    /// an egg stage or the default search from it.
    /// </summary>
    public enum VillageNarrativeTunnel
    {
        NONE,
        NO_PRISON,
        LANTERN_CUIT,
        RETOUR_LANDSLIDE,
        EGGS_APPEAR,
        EGGS_HATCH
    }

    #endregion

    #region Gestion du nombre d'Activity a afficher

    /// <summary>
    /// Each divisor below is applied by integer division to the population snapshot, and a value of
    /// 0 makes the controller open all of its cares.
    /// </summary>
    [Header("Gestion du nombre d'Activity a afficher")]
    [Tooltip("Nombre de Oisifs necessaire pour ajouter une Activity de Jeu")]
    [SerializeField] private uint OisifCountForOnePlay = 3;

    [Tooltip("Nombre de Oisifs necessaire pour ajouter une Activity de Tracas")]
    [SerializeField] private uint OisifCountForOneHelp = 4;

    [Tooltip("Nombre de Oisifs necessaire pour ajouter un Oisif")]
    [SerializeField] private uint OisifCountForOneOisif = 2;

    [Tooltip("Nombre de PopulousTotal necessaire pour ajouter une Activity de Jardinage")]
    [SerializeField] private uint PopulousCountForOneGarden = 24;

    [Tooltip("Nombre de PopulousTotal necessaire pour ajouter une Activity de Nettoyage")]
    [SerializeField] private uint PopulousCountForOneClean = 6;
    #endregion

    #region All Activity Controllers

    [Header("All Care Activity Controllers")]

    [SerializeField] private PlayableController playablesController; //  OisifCount / OisifCountForOnePlay
    [SerializeField] private HelpableController helpablesController; //  OisifCount / OisifCountForOneHelp
    [SerializeField] private OisifController progressController;
    [SerializeField] private GardenController gardensController;
    [SerializeField] private CleanableController cleanablesController;
    [SerializeField] private VillageEventsController villageEventsController;
    [SerializeField] private VillageQuestsController villageQuestsController;
    [SerializeField] private EggliesController eggliesController;
    #endregion


    #region Informations to define activities count

    /// <summary>
    /// currentCycle is refreshed from the village time cycle by IsNewCycle; lastRegisteredCycle is
    /// the last cycle recorded and is restored from the save blob in deserialize.
    /// </summary>
    [Header("Cycle info")]
    [Tooltip("Cycle Actuel")]
    [SerializeField, ReadOnly] private uint currentCycle = 0;
    [Tooltip("Dernier cycle enregistrer")]
    [SerializeField, ReadOnly] private uint lastRegisteredCycle = 0;
    /// <summary>
    /// Event holding back the regular activities; it stays set from launch until its OnEventStop
    /// fires OnEventEnded.
    /// </summary>
    [SerializeField, ] private CareActivityVillageEvent eventLaunched = null;
    /// <summary>
    /// Results of the last LaunchCareActivities, kept read-only for inspection.
    /// </summary>
    [Header("Available activities count info")]
    [Tooltip("Nombre d'Activities de jeu a activer")]
    [SerializeField, ReadOnly] private uint playActivitiesNumber;
    [Tooltip("Nombre d'Activités de tracas a activer")]
    [SerializeField, ReadOnly] private uint helpActivitiesNumber;
    [Tooltip("Nombre de Oisifs a activer")]
    [SerializeField, ReadOnly] private uint oisifNumber;
    [Tooltip("Nombre d'Activités de jardinage a activer")]
    [SerializeField, ReadOnly] private uint gardenActivitiesNumber;
    [Tooltip("Nombre d'Activités de nettoyage a activer")]
    [SerializeField, ReadOnly] private uint cleanActivitiesNumber;
    /// <summary>
    /// isHardlock only mirrors the last read of HardLock.
    /// </summary>
    [Header("Care Activities")]
    [SerializeField, ReadOnly] private bool isHardlock;
    /// <summary>
    /// Snapshot taken at each launch; the counts stay fixed until the next narrative step, even
    /// when an event postpones LaunchCareActivities.
    /// </summary>
    [SerializeField, ReadOnly] private PopulationInfo population;

    [System.Serializable]
    public struct PopulationInfo
    {
        [Tooltip("Nombre de Populous disponible au total dans le village")]
        public uint countTotalPopulous;
        [Tooltip("Nombre de Landlords disponible dans le village")]
        public uint countLandlords;
        [Tooltip("Nombre de Oisifs disponibles dans le village")]
        public uint countOisifs;

        /// <summary>
        /// Overwrites all three counts from the save view; it is called on the manager's field
        /// itself, so the stored struct is the one updated.
        /// </summary>
        public void init()
        {
            countTotalPopulous = SaveViewEvents.CountPopulationGiga();
            countLandlords = SaveViewEvents.CountPossibleLandlords();
            countOisifs = SaveViewEvents.CountOisif();
        }
    }

    #endregion

    protected override void build()
    {
        base.build();

        if (Instance == null)
            Instance = this;
        else
            destroy();
    }

    public bool HardLock
    {
        get
        {
            // Recomputed on every read, so the lock lifts as soon as village care becomes present;
            // the field changes only as a side effect of this read.
            isHardlock = !TiniesVillageObject.IsVillageCarePresent;
            return isHardlock;
        }
    }

    /// <summary>
    /// IsCareReady turns true ten frames after village serialization; IsCareDone turns true once a
    /// narrative step has been processed.
    /// </summary>
    public bool IsCareReady { get; private set; } = false;
    public bool IsCareDone { get; private set; } = false;
    public bool HasEvent => eventLaunched != null;
    /// <summary>
    /// True while an event is pending or at least one activity is listed as running.
    /// </summary>
    public bool HasActivity => HasEvent || activitiesLaunched.Count > 0;

    /// <summary>
    /// Each Subscribe method forwards to the matching controller, which ignores locked activables
    /// and, when wasActiv is true, records the care as already active.
    /// </summary>
    public void SubscribePlayable(CareActivityPlay playable, bool wasActiv = false)
    {
        playablesController.SubscribeToController(playable, wasActiv);
    }

    public void SubscribeHelpable(CareActivityHelp helpable, bool wasActiv = false)
    {
        helpablesController.SubscribeToController(helpable, wasActiv);
    }

    public void SubscribeProgressObject(VillageProgressObject progressObject, bool wasActiv = false)
    {
        progressController.SubscribeToController(progressObject, wasActiv);
    }

    public void SubscribeGarden(CareActivityChores garden, bool wasActiv = false)
    {
        gardensController.SubscribeToController(garden, wasActiv);
    }

    public void SubscribeCleanableZone(VillageCleanableZone cleanableZone, bool wasActiv = false)
    {
        cleanablesController.SubscribeToController(cleanableZone, wasActiv);
    }

    /// <summary>
    /// Prend en charge, gère et instancie les Zones de soin appartenant à un Event Village
    /// </summary>
    [System.Obsolete]
    public void SubscribeVillageEvent(CareActivityVillageEvent villageEvent, bool wasActiv = false)
    {
        villageEventsController.SubscribeToController(villageEvent, wasActiv);
    }

    /// <summary>
    /// Prend en charge, gère et instancie les Zones de soin appartenant à une Quete Village
    /// </summary>
    public void SubscribeVillageQuest(CareActivityVillageQuest villageQuest, bool wasActiv = false)
    {
        villageQuestsController.SubscribeToController(villageQuest, wasActiv);
    }

    protected override void setupInternalEarly()
    {
        // Base early setup runs only when village care exists.
        if (HardLock)
            return;

        base.setupInternalEarly();
    }

    protected override void onVillageSerialized()
    {
        base.onVillageSerialized();

        StartCoroutine(execVillageCareInitialisation());
    }

    private IEnumerator execVillageCareInitialisation()
    {
        // Yields ten frames before flagging IsCareReady; nothing else happens in this coroutine.
        for (int i = 0; i < 10; i++)
            yield return null;

        IsCareReady = true;
    }


    /// <summary>
    /// Entry point after a narrative tunnel; returns eventLaunched as it stands after launching, or
    /// null without doing anything when hard-locked.
    /// </summary>
    public CareActivityVillageEvent onVillageNarrativeTunnelEnded(VillageNarrativeTunnel type = VillageNarrativeTunnel.NONE)
    {
        if (HardLock)
            return null;

        return LaunchVillageCareActivities_delayed(type);
    }

    /// <summary>
    /// Runs immediately; only the regular activities can be postponed, and only when an event is
    /// pending.
    /// </summary>
    private CareActivityVillageEvent LaunchVillageCareActivities_delayed(VillageNarrativeTunnel type)
    {
        // Taken before the switch so the counts used later by LaunchCareActivities reflect this
        // step.
        population.init();

        switch (type)
        {
            // Steps that force a specific event bypass that event's own availability check.
            case VillageNarrativeTunnel.LANTERN_CUIT:
                eventLaunched = villageEventsController.MakeCareAvailable_specific(VillageEvent.Banquet, true);
                break;

            case VillageNarrativeTunnel.RETOUR_LANDSLIDE:
                eventLaunched = villageEventsController.MakeCareAvailable_specific(VillageEvent.Landslide, true);
                break;

            // Egg steps set the egg stage directly and search for no event.
            case VillageNarrativeTunnel.EGGS_APPEAR:
                eggliesController.GrowAllEggFields_Lil();
                break;

            case VillageNarrativeTunnel.EGGS_HATCH:
                eggliesController.HatchAllEggFields();
                break;

            case VillageNarrativeTunnel.NO_PRISON:
                break;

            // Default path: advance the eggs if their conditions allow, take the first event in
            // cycle order that accepts becoming available, then advance the village time-cycle
            // step.
            case VillageNarrativeTunnel.NONE:
            default:
                eggliesController.GrowAllEggFields_Auto();
                eventLaunched = villageEventsController.SearchForEventToMakeAvailable();

                GlobalVillageFeatures.Instance.incrTimeCycleStep();
                break;
        }

        // An event takes priority, so the regular cares wait until it stops.
        if (eventLaunched)
            eventLaunched.OnEventStop += OnEventEnded;
        else
            LaunchCareActivities();

        // Set whether the regular cares were launched now or postponed.
        IsCareDone = true;

        return eventLaunched;
    }

    private void OnEventEnded()
    {
        // Unsubscribe and clear before launching, so HasEvent is already false while the
        // controllers open their cares.
        eventLaunched.OnEventStop -= OnEventEnded;
        eventLaunched = null;

        LaunchCareActivities();
    }

    private void LaunchCareActivities()
    {
        // Example with the default divisors: 7 Oisifs give 7/3 = 2 play, 7/4 = 1 help and 7/2 = 3
        // Oisif cares; 30 populous give 30/24 = 1 garden and 30/6 = 5 clean cares.
        playActivitiesNumber = playablesController.CalculateCareByOisifs(OisifCountForOnePlay, population.countOisifs);
        helpActivitiesNumber = helpablesController.CalculateCareByOisifs(OisifCountForOneHelp, population.countOisifs);
        oisifNumber = progressController.CalculateCareByOisifs(OisifCountForOneOisif, population.countOisifs);
        gardenActivitiesNumber = gardensController.CalculateCareByPopulous(PopulousCountForOneGarden, population.countTotalPopulous);
        cleanActivitiesNumber = cleanablesController.CalculateCareByPopulous(PopulousCountForOneClean, population.countTotalPopulous);

        // Only a strictly newer cycle is recorded, in both the field and the save blob, and the
        // runtime save is marked dirty.
        if (IsNewCycle())
        {
            lastRegisteredCycle = currentCycle;
            save.lastRegisteredCycle = currentCycle;
            SaveMgr.SaveRuntime?.setDirty();
        }

        playablesController.MakeCaresAvailable(playActivitiesNumber);
        helpablesController.MakeCaresAvailable(helpActivitiesNumber);
        progressController.MakeCaresAvailable(oisifNumber);
        gardensController.MakeCaresAvailable(gardenActivitiesNumber);
        cleanablesController.MakeCaresAvailable(cleanActivitiesNumber);
        // The quest controller ignores the number and tries every quest.
        villageQuestsController.MakeCaresAvailable(0);
    }

    private bool IsNewCycle()
    {
        // Also refreshes currentCycle as a side effect.
        currentCycle = GlobalVillageFeatures.Instance.villageTimeCycle;
        return lastRegisteredCycle < currentCycle;
    }
    
    /// <summary>
    /// May hold the same activity more than once: each RunActivity adds an entry and each
    /// StopActivity removes one.
    /// </summary>
    [SerializeField] private List<VillageCareActivity> activitiesLaunched = new();

    public void RunActivity(VillageCareActivity activity)
    {
        // Checked before adding, since the add below is unconditional.
        bool b=!activitiesLaunched.Contains(activity);

        activitiesLaunched.Add(activity);

        // When the list was empty and the activity is new, both the first and the new reactions
        // fire.
        if (activitiesLaunched.Count == 1)
            reactFirstActivityLaunched();

        if (b)
            reactNewActivityLaunched();
    }

    public void StopActivity(VillageCareActivity activity)
    {
        // Removes the first matching entry; the stopped reaction fires even if the activity was
        // not listed.
        activitiesLaunched.Remove(activity);

        reactActivityStopped();

        if (activitiesLaunched.Count == 0)
            reactActivityFullyStopped();
    }

    /// <summary>
    /// Each of the four reactions refreshes the construction bottom toolbar.
    /// </summary>
    private void reactFirstActivityLaunched()
    {
        TiniesConstructionManager.instance.selectConstructor.refreshBottomToolbar();
    }

    private void reactNewActivityLaunched()
    {
        TiniesConstructionManager.instance.selectConstructor.refreshBottomToolbar();
    }

    private void reactActivityStopped()
    {
        TiniesConstructionManager.instance.selectConstructor.refreshBottomToolbar();
    }

    private void reactActivityFullyStopped()
    {
        TiniesConstructionManager.instance.selectConstructor.refreshBottomToolbar();
        
    }


    /// <summary>
    /// Save payload for this manager; only the last recorded cycle is persisted.
    /// </summary>
    [System.Serializable]
    public class VillageActivitySaveData : TaveBlobBase
    {
        public uint lastRegisteredCycle = 0;

        public VillageActivitySaveData(fwp.save.iSaveSerializer serializer) : base(serializer) { }
    }

    /// <summary>
    /// Null when the attached blob is not of this type.
    /// </summary>
    private VillageActivitySaveData save
    {
        get
        {
            return SaveBlob as VillageActivitySaveData;
        }
    }

    /// <summary>
    /// Supplies the blob type that save casts back to.
    /// </summary>
    public override iTinyBlob createBlob()
    {
        return new VillageActivitySaveData(this);
    }

    public override void deserialize(iSaveBlob blob)
    {
        base.deserialize(blob);
        // Read after base deserialization attaches the blob, so a cycle already recorded is not
        // treated as new again.
        lastRegisteredCycle = save.lastRegisteredCycle;
    }


    #region Debuging (verbose, debug menu actions)

    protected override string getStamp()
    {
        return "[Village Care Manager] ";
    }

    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.IsToggled(TerbositySection.care);
    }

    public override string stringify()
    {
        var text = base.stringify();

        if (HardLock)
            text += "\n CARE MANAGER IS HARD LOCK";

        text += "\n HasEvent? " + HasEvent;
        text += "\n ActivityRunning? " + HasActivity;
        return text;
    }

    /// <summary>
    /// Debug: jumps ten cycles ahead so IsNewCycle is true, relaunches the cares and reinitialises
    /// the cleanable zones.
    /// </summary>
    [ContextMenu("Inc Village Time Cycle")]
    private void SimIncVillageTimeCycle()
    {
        GlobalVillageFeatures.Instance.villageTimeCycle += 10;
        LaunchCareActivities();
        cleanablesController.InitializeAllCleanables();
    }

    /// <summary>
    /// Debug: opens every care of the five regular controllers, regardless of population counts and
    /// unlock checks.
    /// </summary>
    [ContextMenu("Make all Activities available in Village")]
    private void DebugActivateAllActivities()
    {
        playablesController.MakeAllCaresAvailable();
        helpablesController.MakeAllCaresAvailable();
        progressController.MakeAllCaresAvailable();
        gardensController.MakeAllCaresAvailable();
        cleanablesController.MakeAllCaresAvailable();
    }

    /// <summary>
    /// Debug: opens every village event and quest the same way.
    /// </summary>
    [ContextMenu("Make all Events and Quests available in Village")]
    private void DebugActivateAllEvents()
    {
        villageEventsController.MakeAllCaresAvailable();
        villageQuestsController.MakeAllCaresAvailable();
    }

    #endregion

}
