/*
 * Runs a one-shot biome entry as a coroutine chain on a dedicated object that survives scene
 * loads. callStartup or bootOnPreopendMiome builds or takes an InfoConnector;
 * bootSpecificConnector stores it and starts bootingConnector, which opts into stream crawling,
 * then runs excecBiomeSwap (streaming, spawning, selection) and execBiomeBoot (gameplay activation
 * and reveal). The static instance and the connector field are the shared state: the first blocks
 * a second startup, the second marks the streaming phase that IsBusy reports. Each step writes a
 * progress label that Buzz reads, and the object destroys itself once the screen is revealed.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using DalteLix.Anify;
using DalteLix.Fader;
using DalteLix.Factory;
using DalteLix.Newton;
using DalteLix.Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;
using fwp.buzz;
using fwp.halpers;
using fwp.verbosity;
using Cysharp.Threading.Tasks;
using static FmodWrapper;

public class BiomeStartup : TiniesAtom, iBeeDyn
{
    /// <summary>
    /// The one live startup: assigned in build, cleared in onDestroy, and read by fetchStartup and
    /// IsBusy.
    /// </summary>
    static BiomeStartup instance;

    /// <summary>
    /// Assigned by bootSpecificConnector and set back to null in execBiomeBoot right after
    /// onEnterBiome, so IsStreamingContext is true only while streaming and spawning run.
    /// </summary>
    InfoConnector connector; // create when new biome entry else null
    /// <summary>
    /// Defaults to the scene at index 0 when built; bootOnPreopendMiome replaces it with the scene
    /// of the spawner it finds.
    /// </summary>
    Scene startupScene;
    /// <summary>
    /// Set at the end of miomeBootSequence; if it is still null there, execBiomeBoot polls
    /// TinySelector for a tiny instead.
    /// </summary>
    BrainCritterTiny candidateSelection;

    [SerializeField] [ReadOnly] string buzzState = string.Empty;

    /// <summary>
    /// Logging is on if the base asks for it or if either the focusing or the stream toggle is set.
    /// </summary>
    protected override bool isVerbose()
    {
        return base.isVerbose() 
            || fwp.verbosity.Verbosity.isToggled(VerbosityUniversal.focusing)
            || Terbosity.IsToggled(TerbositySection.stream)
            ;
    }
    // -------------------------------------------------------------------------
    // STATICS
    // -------------------------------------------------------------------------
    public static bool IsBusy => instance != null && instance.IsStreamingContext;

    // -------------------------------------------------------------------------
    // BUZZING
    // -------------------------------------------------------------------------

    public void setBuzz(string state) {
        if(string.IsNullOrEmpty(state)){
            buzzState = state;
        } 
        else {
            buzzState = state;
        }
    }

    /// <summary>
    /// Buzz reads the latest label written by setBuzz through this call, so the inspector field and
    /// the Buzz output show the same step.
    /// </summary>
    public string stringifyBeeState() => buzzState;
    public void clearBuzz() => setBuzz(string.Empty);

    public bool IsStreamingContext => connector != null;

    /// <summary> prepare un startup pour passage de niveau </summary>
    public static BiomeStartup fetchStartup()
    {
        // While an earlier startup is still alive, this logs its current label and returns null,
        // so every caller must check the result.
        if (instance != null)
        {
            UnityEngine.Debug.LogError("trigger a startup while a startup is already running ?");
            UnityEngine.Debug.LogError("can't launch another ; current is busy ? " + instance.stringifyBeeState(), instance);
            return null;
        }
        // The object is named so it can be spotted in the hierarchy; build marks it
        // DontDestroyOnLoad so it outlives the scenes it streams.
        return new GameObject("--biome.startup").AddComponent<BiomeStartup>();
    }

    /// <summary>
    /// Returns null for a null connector or while another startup exists; otherwise it returns the
    /// new startup, already booting.
    /// </summary>
    public static BiomeStartup callStartup(InfoConnector conn)
    {
        if(conn == null)
        {
            return null;
        }
        BiomeStartup startup = fetchStartup();
        if (startup == null) return null;
        return startup.bootSpecificConnector(conn);
    }

    protected override void build()
    {
        instance = this;
        base.build();
        Buzz.instance?.sub(this, true);
        // Only a default: a boot started from a spawner relinks to that spawner's scene.
        startupScene = SceneManager.GetSceneAt(0);
        // Without this, streaming away the current scene would destroy the object in the middle of
        // its coroutines.
        DontDestroyOnLoad(this);
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        // Clearing the static here is what lets fetchStartup create the next startup.
        Buzz.instance?.unsub(this);
        connector = null;
        instance = null;
    }

    // ----------------------------------------------------------------------------
    // INITIAL
    // ----------------------------------------------------------------------------

    /// <summary> called from DEBUG console for easy access boot </summary>
    public IEnumerator bootOnPreopendMiome()
    {
        setBuzz("boot:preopen miome");

        // Global spawn data is cleared before a fresh connector is built from the spawner.
        GlobalSpawn.Instance.data.clear();

        LDTSpawner spawner = LDTSpawner.getMiomeDefaultSpawner(startupScene);
        // With no default spawner the coroutine ends here and no connector is booted.
        if (spawner == null)
        {
            UnityEngine.Debug.LogError("no spawner ?");
            UnityEngine.Debug.LogError("you might wanna re-serialize UID of this spawner"); // ctrl shift c
            UnityEngine.Debug.LogError("select a spawner in the spawner window ?"); // en module edit
            UnityEngine.Debug.LogError(" ... in editor this should fallback to first available");
            UnityEngine.Debug.LogError("stuck");
            yield break;
        }

        // re-link scene to the spawner that triggered this startup
        startupScene = spawner.gameObject.scene;

        // The spawner's filtered layer name is the only source of the miome uid used below.
        string layerName = spawner.miomeLayerFiltered;
        
        // load all prefounds MIOMES -> frees regions from editor
        solvePrefoundsMiomes();

        string uidMiomeInCradle = MiomeSignature.extractBiomeMiomeUid(layerName);

        InfoConnectorArrival conn = new InfoConnectorArrival();

        // injection of reserved spawner
        conn.setupMiomeSignature(uidMiomeInCradle);
        // Giving the spawner's own uid as the arrival makes triggerSpawners find this same spawner
        // later through getActiveSpawner.
        conn.arrival = spawner.GetSpawnerUid();
        
        // wait optin
        if (!TiniesStreamCrawl.IsPresent)
        {
            setBuzz("crawling.optin...");
            yield return TiniesStreamCrawl.optIn();
        }

        // inutile mais clean le log
        setBuzz("clear.biomes...");
        UniTask task = MiomesStreamer.clearBiomes();
        // Only the Succeeded status ends this wait, so a faulted or canceled clear keeps the
        // coroutine waiting.
        yield return new WaitUntil(() => task.Status == UniTaskStatus.Succeeded);
        
        // bootingConnector checks crawl presence again; after the opt-in above that check passes
        // at once.
        bootSpecificConnector(conn);
    }

    /// <summary>
    /// Calls getMiomeHandleByScene for each loaded scene whose path contains "/Regions" and
    /// discards the result. The biome is the scene name up to the first underscore, so
    /// "village_common" gives "village"; a null or empty filter accepts every region.
    /// </summary>
    void solvePrefoundsMiomes(string biomeFilter = null)
    {
        setBuzz("prefound.solving...");

        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            Scene another = SceneManager.GetSceneAt(i);
            if (!another.path.Contains("/Regions")) continue;

            string biome = another.name;
            if (biome.Contains('_'))
            {
                biome = biome.Split('_')[0];
            }

            if(string.IsNullOrEmpty(biomeFilter) || biome == biomeFilter)
            {                
                MiomesStreamer.getMiomeHandleByScene(another);
            }
        }
    }

    /// <summary>
    /// Replaces any stored connector and returns this so callStartup can hand the startup back.
    /// </summary>
    public BiomeStartup bootSpecificConnector(InfoConnector conn)
    {
        connector = conn;
        StartCoroutine(bootingConnector());
        return this;
    }

    IEnumerator bootingConnector()
    {
        // en cas de boot depuis un trigger le préalable n'a pas lieu
        // il se produit en phase de configuration / en mode lancé classique
        if (!TiniesStreamCrawl.IsPresent)
        {
            setBuzz("stream.optIn...");
            yield return TiniesStreamCrawl.optIn();
        }

        // The swap must finish, selection included, before the boot reads the connector and the
        // candidate.
        yield return excecBiomeSwap();

        yield return execBiomeBoot();
    }

    // swap puis boot
    IEnumerator excecBiomeSwap()
    {
        Terbosity.flow(
            "boot.biome", 
            $"using connector <b>{connector.stringify()}</b>"
        );

        // Paired with the End under the same key in execBiomeBoot, so the heavy section spans the
        // whole swap and boot.
        HeavyMgr.Instance.Begin("biome.startup", "startup:" + connector?.ToString());

        setBuzz("stream.conn:ress.unload...");
        Resources.UnloadUnusedAssets();
        // One frame passes after the unload request before any streaming starts.
        yield return null;

        if( connector.IsVillage ) {
            setBuzz("stream.conn:vill.ress...");
            yield return execVillageResourcesCheck();
        }

        setBuzz("stream.conn...");
        // The flag is set only by the streaming callback; the handle it gets is ignored, and the
        // wait below simply blocks until the callback fires.
        bool _token = false;
        MiomesStreamer.streamConnector(connector, (handle) =>
        {
            _token = true;
        });
        yield return new WaitUntil(() => _token);
        
        // -------- fin de stream mais spawning en cours

        yield return miomeBootSequence(connector);

        // Spawning inside miomeBootSequence can still trigger loads, so the swap ends only when no
        // biome is loading.
        yield return new WaitUntil(() => !MiomesStreamer.IsAnyBiomeLoading);
    }

    IEnumerator execBiomeBoot()
    {
        Wrapper.Biomes.onEnterBiome(connector);
        // From here IsBusy reports false, even though this object stays alive until the reveal.
        connector = null; // done, don't perform streamConnector loop

        // selection attendue par camera
        if (candidateSelection == null) {
            setBuzz("wait.selection...");
            // waitForSelection keeps its result local, so the selection is read again from
            // TinySelector once the wait ends.
            yield return waitForSelection();
            candidateSelection = TinySelector.instance.getCurrentTiny();    
        }

        Terbosity.flow(
            "boot.biome",
            $"selection <b>{candidateSelection}</b>"
        );

        // aller chercher l'objet capable de tiny tracking et setup UI / cam
        activateGameplay(candidateSelection);

        // comme le transitioner qui attend la selec d'abord
        yield return waitReveal();

        // end of boot/startup methodology
        Buzz.instance.unsub(this);
        // Destroying the object runs onDestroy, which clears the static instance and frees the
        // slot for the next startup.
        HeavyMgr.Instance.End("biome.startup");

        Terbosity.flow("boot.biome", $"is done, destroying instance");
        Destroy(gameObject);
    }

    IEnumerator waitReveal()
    {
        // In the village, when a care object is present, the reveal waits until care activities
        // report ready.
        if( MiomesStreamer.isVillageFocused() && TiniesVillageObject.IsVillageCarePresent )
        {
            yield return new WaitUntil(()=>CareActivitiesShowManager.Instance.IsCareReady);
        }

        Fader.instance.RevealScreen(forceAtEnd: true);
        CircleFadeTransition.instance?.fadeToSelection(true);
    }

    IEnumerator waitForSelection()
    {
        BrainCritterTiny _selection = null;
        // Polls once per second; the first check runs at once, so a selection that already exists
        // costs a single one-second wait.
        while (_selection == null)
        {
            _selection = TinySelector.instance.getCurrentTiny();
            if (_selection == null) {            
                setBuzz($" ... wait selection @ {Time.time}");
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Yields cnt frames; zero or a negative count yields none.
    /// </summary>
    IEnumerator DelayFrame(int cnt)
    {
        for (int i = 0; i < cnt; i++)
        {
            yield return null;
        }

    }

    /// <summary>
    /// Waits for controllers to set up, optionally for a postcard state machine and village
    /// construction, then spawns a tiny through triggerSpawners unless told to skip it. The result
    /// is passed to candidateSelection, and prepGameplay runs on it.
    /// </summary>
    IEnumerator miomeBootSequence(InfoConnector conn = null ) 
    {        
        setBuzz($"boot.miome: {conn.stringify()}");

        yield return DelayFrame(5); // le temps des awake setup des controllers

        bool skipSpawner = false;
        // A postcard state machine in the scene decides, once it is ready, whether spawning is
        // skipped.
        FSMSelectorPostcard fsc = FindAnyObjectByType<FSMSelectorPostcard>();
        if( fsc != null )
        {
            yield return new WaitUntil(()=>fsc.IsReadyDelayed);
            skipSpawner = fsc.SkipSpawner;

            yield return DelayFrame(5);
        }

        // In a village, the construction manager must exist and finish its basic deserialization
        // before spawning.
        if( conn.IsVillage ) {
            // decorator qui cree les interactables static du village
            setBuzz("boot.village.wait.decorator?");
            yield return new WaitUntil(()=>TiniesConstructionManager.instance != null);
            
            // assurer le process load village apres deserialisation basique
            setBuzz("boot.village.wait.deserial?");
            yield return new WaitUntil(()=>TiniesConstructionManager.instance.HasDeserialize);
        }

        BrainCritterTiny tinyCandidate = null;
        if(!skipSpawner)
        {
            setBuzz("boot.spawn selection");
            
            // recentrage sur alignement connector/spawner
            InfoConnectorArrival storedArrival = GlobalSpawn.Instance.data.spawnData.getConnArr();
            // A stored arrival in the global spawn data replaces the given connector, both for the
            // spawn and for the activateTree call below.
            if( storedArrival != null ) 
            {
                conn = storedArrival;
            }

            yield return triggerSpawners(conn, (BrainCritterTiny candidate) => {
                tinyCandidate = candidate;
            });
        }

        // A missing tiny is only logged; execBiomeBoot then falls back to waiting on TinySelector.
        if( tinyCandidate == null ) {
            UnityEngine.Debug.LogWarning("<color=orange>potential soft lock</color> ↓");
            UnityEngine.Debug.LogWarning(" → <b>no tiny generated</b> during boot ?");
            UnityEngine.Debug.LogWarning(" → potential : check if context did manage generation of selection ?");
            UnityEngine.Debug.LogWarning(" → an FSMS started and didn't provide suited setup ?");
        } else {
            yield return DelayFrame(5);
        }

        if(TiniesStreamCrawl.IsPresent)
        {
            // The crawl tree is activated for the biome of the connector in use, which may be the
            // stored arrival.
            TiniesStreamCrawl.instance.activateTree(conn.Biome);

            if( tinyCandidate != null ) {
                BrainUtility.SetCrawlingActive(tinyCandidate, true);
            }

            yield return DelayFrame(5); // delay avant sélection ?
        }

        candidateSelection = tinyCandidate; // live transmit

        // ================================================
        // SELECTION SOLVED NEXT LOGIC
        // ================================================

        prepGameplay();
    }

    /// <summary>
    /// Tells the candidate's recruit capacity to recruit everyone; with no candidate, nothing
    /// happens.
    /// </summary>
    void prepGameplay()
    {
        candidateSelection?.GetConcreteCapacityOfType<KappaToRecruit>().RecruitAll();
    }

    /// <summary>
    /// Order: restart the idle timer, give control to the tiny, point the framerate tracker at its
    /// crawler proxy, tell the camera that boot is done, refresh the mailboxes, then turn input
    /// reactors back on.
    /// </summary>
    void activateGameplay(BrainCritterTiny tinyCandidate)
    {
        // startup gameplay mode : behavior calcules openned
        TrackerInactivity.instance?.restartTimer();

        TinySelector.instance.setControllableSelection(tinyCandidate);
        // tracker module for F2 widget / tele debug
        FramerateTracker.Instance?.SetPlayer(tinyCandidate.GetCapacityOfType<KappaCrawlerProxy>());

        TiniesCameraMgrCinemachine.cinema.eventBootDone();
        PostOffice.mailboxes.refreshCandidates();

        reEnableGameplay();
    }

    static void reEnableGameplay()
    {
        // check pre opending reactor for bad uid in editor
        SelectableInputReactor[] reactors = FindObjectsByType<SelectableInputReactor>(FindObjectsSortMode.None);
        foreach (SelectableInputReactor item in reactors)
        {
            if( item.enabled == false )
            {
                Debug.Log("re-enable : "+item, item);
                item.enabled = true;
            }
        }
        
        // reset idle timer otherwise nothing will happened due to previous "frozen" time
        TrackerInactivity.instance.restartTimer();
    }

    /// <summary>
    /// In a village the selection and grouping wheels are closed if open; elsewhere their presence
    /// is checked instead.
    /// </summary>
    void presenceCheckStaticOverlays(bool village)
    {
        if (village) {
            TiniesOverlay.getActiveOverlay(TiniesOverlays.wheelSelection)?.close();
            TiniesOverlay.getActiveOverlay(TiniesOverlays.wheelGrouping)?.close();
        }
        else {
            TiniesOverlay.checkPresence(TiniesOverlays.wheelSelection);
            TiniesOverlay.checkPresence(TiniesOverlays.wheelGrouping);
        }
    }

    IEnumerator triggerSpawners(InfoConnector connector, System.Action<BrainCritterTiny> onSolved)
    {        
        BrainCritterTiny toSelect = null;

        Terbosity.flow("boot.biome.spawn", $"triggerSpawners conn:<b>{connector.stringify()}</b>");

        string uidSpawner = string.Empty;
        // Only an arrival connector carries a spawner uid; any other connector leaves it empty
        // when the active spawner is looked up.
        InfoConnectorArrival arrc = connector as InfoConnectorArrival;
        if( arrc != null )
        {
            uidSpawner = arrc.arrival;
        }

        LDTSpawner spawner = LDTSpawner.getActiveSpawner(uidSpawner);
         
        if( spawner == null )
        {
            Debug.LogWarning("no active spawner returned to solve selection");
        }
        else {
            spawner.doSpawn(selection => toSelect = selection);
            // The wait ends only when the spawner's callback delivers a non-null tiny.
            yield return new WaitUntil(() => toSelect != null);
        }

        if( toSelect == null )
        {
            Debug.LogWarning("<color=red>nothing to select after spawning ?</color> can't play");
            Debug.LogWarning("> check that a spawner was found");
            Debug.LogWarning("> and that tiny signature is valid (job path ?)");
        }

        // With no spawner, onSolved gets null right away.
        onSolved?. Invoke(toSelect);
    }

    /// <summary>
    /// function used to flash flavor, detect load errors or missmatch items on entering Village scene.
    /// purpose is not regression / unit testing
    /// </summary>
    IEnumerator execVillageResourcesCheck()
    {
        // For each building signature with no instance present, and each tiny signature the
        // factory cannot browse, an instance is loaded, awaited until ready plus one frame, then
        // dematerialized, one at a time.
        Debug.Log($"vill.ress.check> buildings ...");
        IEnumerable<EncyclopedicPage> buildings = Encyclopedia.Instance.GetPagesOfMetaType(MetaType.building);
        foreach (EncyclopedicPage item in buildings)
        {
            SignatureBuilding sgb = item.Signature as SignatureBuilding;
            if( sgb == null ) continue;

            if (!sgb.InstancePresence)
            {
                OisterBuilding obj = null;
                FactoryBuilding.get().extractAsync(sgb.Identity.sub, (b)=>obj = b);
                
                // wait load
                yield return new WaitUntil(()=>obj != null);
                yield return new WaitUntil(()=>obj.IsReadyDelayed);
                yield return null;

                // free memory
                // object will be recreated in ppb on site selection
                obj.dematerialize();
            }
        }

        Debug.Log($"vill.ress.check> lanravex ...");
        IEnumerable<EncyclopedicPage> tinies = Encyclopedia.Instance.GetPagesOfMetaType(MetaType.tiny);
        foreach (EncyclopedicPage item in tinies)
        {
            SignatureTiny sgb = item.Signature as SignatureTiny;
            if( sgb != null &&  FactoryTiny.get().browse(sgb, true) == null )
            {
                // factory request validation
                BrainCritterTiny obj = null;
                FactoryTiny.get().extractAsync(sgb.Identity.sub, (b)=>obj = b);
                
                // wait load
                yield return new WaitUntil(()=>obj != null);
                yield return new WaitUntil(()=>obj.IsReadyDelayed);
                yield return null;

                // unload
                obj.dematerialize();
            }
        }
    }
}
