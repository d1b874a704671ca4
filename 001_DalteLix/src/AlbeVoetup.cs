/*
 * Drives game startup as a GameSetup. The delayed phase waits for the engine, the loading screen,
 * the FMOD banks and the boot state. doGameSetup then runs the synchronous extensions and starts a
 * coroutine that runs the async extensions one at a time, waits for a save, shows the splash
 * screens and finally opens the home menu or launches a saved game. Extensions are components on
 * the same GameObject, found with GetComponents, so they run in component order. The Buzz
 * subscription and setBuzz messages report each waiting step.
 */
using fwp.buzz;
using fwp.version;
using System.Collections;
using DalteLix.Singleton;
using UnityEngine;

public class AlbeVoetup
    : GameSetup
{
    [Tooltip("where player will spawn on new game")]
    public SpawnPreset spawnOverride;

    protected override IEnumerator execDelayGameSetup()
    {
        // Startup must not be busy before anything else proceeds; the same check is repeated after
        // contextStartup below.
        yield return new WaitUntil(() => !EngineStartup.IsBusy);
        yield return TinyScreenLoading.CheckPresence();

        Buzz.instance.sub(this, true);

        TiniesHardware.TInstance.log();

        Terbosity.flow("game.state", "version.buildnumber :" + VersionManager.getPlayerSettingsBuildNumber());
        Terbosity.flow("game.state", "version.display" + VersionManager.getPlayerSettingsVersion());
        Terbosity.flow("game.state", @"debug?"+TiniesStatics.IsDebug);
        Terbosity.flow("game.state", @"console?"+TiniesStatics.IsConsole);
        // The dumper is created only on debug builds that are not on the Switch platform.
        if (TiniesStatics.IsDebug && !TiniesStatics.IsSwitchPlatform)
            new fwp.debug.Dumper(TiniesHardware.TInstance, "Dumps");

        Terbosity.flow("game.setup", "wait:screen loading");
        // Disables the Canvas that toggleFill finds among the children.
        toggleFill(false);
        yield return waitFmod();
        setBuzz("wait.booter");
        yield return new WaitUntil(() => EngineBoot.IsBooting);

        // contextStartup is called only when initCheck reports that startup is not done yet;
        // otherwise the method ends right after the boot wait.
        if (!EngineStartup.initCheck())
        {
            Terbosity.flow("game.setup", "wait:engine");
            EngineStartup.contextStartup();

            setBuzz("wait.engine.startup");
            yield return new WaitUntil(() => !EngineStartup.IsBusy);
        }
        Terbosity.flow("game.setup", "delay.done");
    }

    IEnumerator waitFmod()
    {
        setBuzz("wait.fmod");
        if (!FMODUnity.RuntimeManager.HaveAllBanksLoaded)
        {
            Terbosity.flow("game.setup", "FMOD.waiting...");
            yield return new WaitUntil(() => FMODUnity.RuntimeManager.HaveAllBanksLoaded);
        }
    }

    protected override void doGameSetup()
    {
        Terbosity.flow("game.setup", "engine ready");

        FmodWrapper.Wrapper.refresh();
        FmodWrapper.Wrapper.SetupSilence();

        // Every synchronous extension finishes before any asynchronous one is launched.
        foreach (var ext in this.GetComponents<AlbeVoetupExtension>())
        {
            ext.exec();
        }
        StartCoroutine(delaySetup());
    }

    IEnumerator delaySetup()
    {
        Buzz.instance.sub(this, true);

        yield return processAsyncxtensions();

        setBuzz("wait.save");
        yield return new WaitUntil(() => SaveMgr.SaveActive != null);

        if (!Splashscreens.SkipSplash)
        {
            setBuzz("splashs..2");
            yield return new WaitForSeconds(2f);
            setBuzz("splashs..");
            // The Buzz subscription is dropped when the splash callback fires and restored once
            // the watcher is null.
            var watcher = TinyScreenWatcher.callScreen(
                TinyScreen.splashs,
                () =>
                {
                    Buzz.instance.unsub(this);
                });
            yield return new WaitUntil(() => watcher == null);
            Buzz.instance.sub(this, true);
        }

        var spawn = ScreenHomeMenu.getSaveSpawn();
        // SkipHome returns false, so the else branch that opens the home menu is taken; the game
        // branch would also need a saved spawn.
        if (SkipHome && spawn != null)
        {
            setBuzz("launch:game");
            Debug.LogWarning("debug.home.skip > continue @ " + spawn.stringify());
            ScreenHomeMenu.launchGame(spawn);
        }
        else
        {
            setBuzz("launch:home");
            bool tHomeLoaded = false;
            TinyScreenWatcher.callScreen(
                TinyScreen.home_menu,
                () =>
                {
                    tHomeLoaded = true;
                });

            yield return new WaitUntil(() => tHomeLoaded);
        }
        Buzz.instance.unsub(this);
    }

    IEnumerator processAsyncxtensions()
    {
        var asyncs = GetComponents<AlbeVoetupExtensionAsync>();
        setBuzz("wait.extensions x" + asyncs.Length);
        if (asyncs.Length > 0)
        {
            log("process extensions x" + asyncs.Length);
            foreach (var item in asyncs)
            {
                // Each async extension is launched and waited on before the next one starts, so
                // they never overlap; with none, only the count message is set.
                var i = item;
                i.launch();
                setBuzz("wait.exts.." + i.GetType());
                yield return new WaitUntil(() => !i.IsBusy());
            }
        }
    }
    
    public static bool SkipHome
    {
        get
        {
            return false;
        }
    }

    public void toggleFill(bool flag)
    {
        this.GetComponentInChildren<Canvas>().enabled = flag;
    }

    public SpawnPreset getNewGameSpawn()
    {
        // The serialized spawnOverride wins over the guardian's new-game spawn; if both are null,
        // the errors are logged and null is returned.
        SpawnPreset sp = GuardianData.Instance.spawnNewGame;
        if (spawnOverride != null)
        {
            sp = spawnOverride;
        }
        if (sp == null)
        {
            Debug.LogError("game.setup.getNewGameSpawn() no <SpawnPreset> ?");
            Debug.LogError("> check preset on guardian");
        }
        return sp;
    }
}
