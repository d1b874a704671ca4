/*
 * Home menu screen. Its sub-panels report button events as strings through Notify, and the press
 * handlers store a HomeMode and close the screen. Once closing is done, reactAfterClosing acts on
 * that mode: continue launches from the save's spawn, new game clears the runtime save and plays
 * the intro before launching, and exit quits. Opening waits for the fader to stop being visible,
 * and closing waits for it to turn opaque, so launches happen behind a covered screen. Any chosen
 * mode makes the screen non-interactable, which blocks a second choice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using fwp.localizator;
using DalteLix.Factory;
using DalteLix.Fader;
using DalteLix.Map;
using UnityEngine;
using DalteLix.UIComponent;
using fwp.screens;
using UnityEngine.UI;

public class ScreenHomeMenu : TiniesScreenInteractive, IUIComponentMediator, iLanguageChangeReact {

    public DataAnimatic animatic_intro;

    [SerializeField] Image[] logos;
    [SerializeField] UiSettingsHome subHome;
    [SerializeField] UISettingsMenu subSettings;
    [SerializeField] UiVersion version;

    /// <summary>
    /// None until the player picks an action; any other value disables input and is acted on only
    /// after the screen closes.
    /// </summary>
    private enum HomeMode { None, Continue, NewGame, Exit }
    private HomeMode _mode = HomeMode.None;


    /// <summary>
    /// [DEV] custom save
    /// filename of the save, without extension
    /// </summary>
    [SerializeField] string customSave;

    /// <summary>
    /// Always false, so a new game always goes through the intro video path.
    /// </summary>
    public static bool _skip_video => false;

    private Fader Fader => Fader.instance;

    /// <summary>
    /// Shows or hides the Continue button depending on whether a save is loaded, then puts focus
    /// back on the home panel.
    /// </summary>
    public void reloadedSave() {
        bool HasSave = SaveMgr.HasSave;

        Debug.LogWarning("home : reload.save (has a save ? " + HasSave + ")");

        subHome.setupContinue(HasSave);
        subHome.Select();
    }

    protected override void onNoInputUnlocked() {
        base.onNoInputUnlocked();
        log("no input unlock : home select");
    }

    protected override void reactBeforeOpening() {
        base.reactBeforeOpening();
        // Saving is unlocked again on entering the menu. Audio is silenced and refreshed before
        // the home emitter plays.
        SaveMgr.lockSaving(false);

        FmodWrapper.Wrapper.SetupSilence();
        CommonUiMgr.instance?.onMainMenu();
        FmodWrapper.Wrapper.refresh();
        FmodWrapper.Wrapper.playGlobalEmitter("homescreen_open");

        // The screen is covered first, then a reveal is requested; execOpening waits for that fade
        // before the base opening runs.
        Fader.CoverScreen(true);
        Fader.RevealScreen(false);

        subSettings.Init();
        subSettings.SetMediator(this);

        subHome.Init();
        subHome.SetMediator(this);
        subHome.AppearInstantly();

        subHome.FooterBar.DisappearInstantly();

        // Registers for language changes; the matching unregister happens in reactBeforeClosing.
        TiniesLanguages.subReact(this, true);
        updateLocalizedLogo();
    }

    protected override void reactAfterOpening() {
        base.reactAfterOpening();

        version?.call();

        log("set select");
        subHome.Select();
    }


    public void onLanguageChange(string lang) {
        updateLocalizedLogo();
    }

    /// <summary>
    /// Expects at least two logos: index 0 for most languages, and index 1 for traditional and
    /// simplified Chinese.
    /// </summary>
    private void updateLocalizedLogo() {
        bool kanji = false;

        var lang = TiniesLanguages.GetIso();

        switch(lang) {
            case IsoLanguages.zt: // chinese traditional
            case IsoLanguages.zh: // chinese simplified
                kanji = true;
                break;
        }

        logos[0].gameObject.SetActive(!kanji);
        logos[1].gameObject.SetActive(kanji);
    }


    protected override IEnumerator execOpening() {
        // Holds the opening animation until the fader is no longer visible.
        yield return new WaitUntil(() => Fader.instance.IsVisible == false);
        yield return base.execOpening();
    }

    #region clicks

    private void pressCustom() {
        // Reloads the development save named by customSave with the .save extension added, then
        // follows the normal continue path.
        SaveMgr.doReload(customSave + ".save");
        pressContinue();
    }

    private void pressContinue() {
        // Without a spawn connector the mode stays None and the screen stays open and interactive.
        var conn = getSaveSpawn();
        if(conn == null) {
            Debug.LogWarning("could not use save spawn connector");
            return;
        }

        _mode = HomeMode.Continue;
        // The connector is only logged here; reactAfterClosing resolves the spawn again before
        // launching.
        log("mode:continue  @ " + conn.stringify());
        close();
    }

    private void pressNewGame() {
        log("press: newgame");

        // Existing spawn details mean there is progress to lose, so the player must confirm;
        // without them the game starts at once.
        if(SaveMgr.SaveRuntime.HasSpawnDeets) {
            // Selection is released while the confirm window is open, and re-queued only if the
            // player declines.
            TinySelector.instance.unqueueSelection(this);

            var confirmWindow = CommonUiMgr.instance.newGameConfirmWindow;
            confirmWindow.SetPrompt(TiniesLocalizationQuery.extractParsed(luid_prompt_erase));

            void onConfirmAnswer(bool answer) {
                if(answer) {
                    _mode = HomeMode.NewGame;
                    close();
                } else {
                    confirmWindow.hide();

                    TinySelector.instance.queueSelection(this, true);
                }
            }

            confirmWindow.OpenQuestion(onConfirmAnswer);
        } else {
            _mode = HomeMode.NewGame;
            close();
        }
    }

    /// <summary>
    /// Localization key of the prompt shown before erasing an existing save.
    /// </summary>
    private const string luid_prompt_erase = "psave_rem_save";

    #endregion

    protected override void reactAfterClosing() {
        base.reactAfterClosing();

        Terbosity.flow("home", "mode.selected: " + _mode);

        // Runs after closing has finished; None falls to default and does nothing.
        switch(_mode) {
            default:
                break;
            case HomeMode.Continue:

                /// achievements : fire only while in save context
                TiniesAchievements.Instance?.precheck();

                // The spawn is fetched again here rather than reusing the connector checked at
                // press time.
                launchGame(getSaveSpawn());
                break;
            case HomeMode.NewGame:
                execNewGame();
                break;
            case HomeMode.Exit:
                execExit();
                break;
        }
    }


    private void execNewGame() {
        // The runtime save is cleared before either launch path applies the new game spawn.
        SaveMgr.SaveRuntime.clear("newgame");

        if(_skip_video) {
            Debug.LogWarning("HOME> SKIPPING VIDEO");
            launch();
        } else {
            callVideo();
        }
    }

    /// <summary>
    /// Does nothing on Switch, and only calls Application.Quit outside the editor.
    /// </summary>
    private void execExit() {
        if(TiniesStatics.IsSwitchPlatform) {
            Debug.LogWarning("exit : not on switch");
            return;
        }

        if(!Application.isEditor) {
            Debug.LogWarning("QUIT");
            Application.Quit();
        }
    }


    /// <summary>
    /// a not split video sequence : play video then launch the game
    /// eg video is the first ui
    /// </summary>
    private void callVideo() {
        // The new game spawn preset comes from the scene's setup object and is applied before the
        // video starts. The game launches at that preset's arrival once the overlay's video queue
        // is empty.
        SpawnPreset newGameSpawn = null;

        if(GameSetup.Existed) {
            newGameSpawn = FindAnyObjectByType<AlbeVoetup>().getNewGameSpawn();
        }

        if(newGameSpawn == null) {
            Debug.LogError("can't apply game setup new game preset ; game setup not present");
            return;
        }

        newGameSpawn.apply();

        Terbosity.flow("home.newgame", "video..");

        TiniesOverlay.openOverlay<OverlayVideo>(TiniesOverlays.video, ovl => {
            // The optional extra video is queued before the intro, so it plays first when the flag
            // is on.
            if (TiniesStatics.DalledorVideoAfterNewGame)
            {
                ovl.queueVideo(GuardianData.Instance.animatics.video_arte);
            }
            ovl.queueVideo(animatic_intro);

            ovl.onQueueEmptied += () => {
                Terbosity.flow("home.newgame", "video.intro.ended => " + newGameSpawn.Arrival);
                launchGame(newGameSpawn.Arrival);
            };
        });
    }

    /// <summary>
    /// Path for skipping the video: launches at the new game arrival and then closes the screen.
    /// </summary>
    private void launch() {
        var GS = FindAnyObjectByType<AlbeVoetup>();
        launchGame(GS.getNewGameSpawn().Arrival);

        close();
    }

    protected override void reactBeforeClosing() {
        base.reactBeforeClosing();

        log("closing");
        // Input is disabled and the screen cover starts; execClosing waits until it is opaque.
        setInteractable(false);

        FmodWrapper.Wrapper.stopGlobalEmitter("homescreen_open");
        FmodWrapper.Wrapper.playGlobalEmitter("homescreen_close");
        Fader.instance.CoverScreen(false);

        TiniesLanguages.subReact(this,false);
    }

    protected override IEnumerator execClosing() {
        yield return new WaitUntil(() => Fader.instance.IsOpaque);
        yield return base.execClosing();
    }


    #region launch

    public static void launchGame(InfoConnector conn) {
        // Refuses to start while another biome startup is running.
        if(BiomeStartup.IsBusy) {
            Debug.LogWarning("another biome startup is busy ?");
            return;
        }

        Terbosity.flow("home.launch", "launch.game @ " + conn.stringify());


        // The team and mandatory data are set up before the biome startup receives the connector.
        TinyTeam.Init();

        GuardianData.Instance.injectMandatoryData();
        BiomeStartup.callStartup(conn);
    }

    /// <summary>
    /// retrieve spawn connector from save data
    /// </summary>
    public static InfoConnector getSaveSpawn() {
        // Returns null when the spawn blob is not ready. A save without spawn data falls back to
        // the village arrival.
        GlobalSpawn spawnBlob = GlobalSpawn.Instance;
        if(spawnBlob == null) {
            Debug.LogWarning("home.save? save not ready");
            return null;
        }

        InfoConnector res = null;

        if(!spawnBlob.HasSpawn) {
            /// shouldn't be reached anymore - but can't hurt to have such safe checks 
            Debug.LogWarning("home.save? save has <color=orange>no spawn data</color> : using village");
            res = InfoConnectorArrival.ToVillage;
        } else if(spawnBlob.data.spawnData.HasMiome) {
            if(spawnBlob.data.spawnData.HasArrival) {
                res = spawnBlob.data.spawnData.getConnArr();
            } else {
                res = spawnBlob.data.spawnData.getConn();
            }
        }


        if(res == null) {
            Debug.LogError("game.setup.save.spawn > null connector from valid spawn data ?");
            Debug.LogError(spawnBlob.stringify());
            Debug.LogError(spawnBlob.data.spawnData.stringify());
        }

        return res;
    }
    #endregion 

    /// <summary>
    /// Order matters: biomes are cleared, the save is written and quit, and only then is the home
    /// screen called.
    /// </summary>
    public static async UniTask callHomeScreen() {

        Debug.LogWarning("call.home\tclear context (biome)");
        await MiomesStreamer.clearBiomes();

        await SaveMgr.saveQuit();

        Debug.LogWarning("call.home\topening scene");
        TinyScreenWatcher.callScreen(TinyScreen.home_menu);
    }


    public static async UniTask callDemoGamescom() {
        Debug.LogWarning("gamescom.clear biome");
        await MiomesStreamer.clearBiomes();


        Debug.LogWarning("gamescom.play video");
        OverlayVideo ov = null;
        TiniesOverlay.openOverlay<OverlayVideo>(TiniesOverlays.video,
            ovl => {
                ov = ovl;
                ovl.queueVideo(GuardianData.Instance.animatics.video_gamescom);
            }
        );

        // The first wait ends once the overlay's open callback has stored it; the second ends when
        // that reference compares equal to null, after which the game returns home.
        await UniTask.WaitUntil(() => ov != null);
        Debug.LogWarning("gamescom.video playing " + ov, ov);
        await UniTask.WaitUntil(() => ov == null);

        Debug.LogWarning("gamescom.video skipped\tgoing home");
        await callHomeScreen();
    }

    /// <summary>
    /// Input is refused while a mode is pending or the new game confirm window is showing.
    /// </summary>
    protected override bool isInteractable() {
        if(_mode != HomeMode.None) {
            return false;
        }

        if(CommonUiMgr.instance.newGameConfirmWindow != null && CommonUiMgr.instance.newGameConfirmWindow.isVisible()) {
            return false;
        }

        return base.isInteractable();
    }

    protected override void inputHorizontal(InputJoystickSide joy, int direction) {
        if(!isInteractable()) {
            return;
        }

        base.inputHorizontal(joy, direction);

        // The base screen handles horizontal input first; the settings panel then also gets it
        // when selected.
        if(subSettings.Selected) {
            subSettings.processInputHorizontal(joy, direction);
        }
    }


    protected override void inputVertical(InputJoystickSide joy, int direction) {
        if(!isInteractable()) {
            return;
        }


        // Exactly one receiver handles vertical input: settings when selected, else the home
        // panel, else the base screen.
        if(subSettings.Selected) {
            subSettings.processInputVertical(joy, direction);
        } else if(subHome.Selected) {
            subHome.processInputVertical(joy, direction);
        } else {
            base.inputVertical(joy, direction);
        }
    }

    protected override bool OnButtonReleased(InputButtons type) {
        base.OnButtonReleased(type);

        // While settings is selected, the home panel never sees the button, even when settings
        // does not consume it.
        if(subSettings != null && subSettings.Selected) {
            if(subSettings.processButtonRelease(type)) {
                return true;
            }

            return false;
        }

        if(subHome != null && subHome.Selected && subHome.processButtonRelease(type)) {
            return true;
        }

        return false;


    }


    #region items


    public void Notify(UIComponent sender, string eventName) {
        log("notify: " + eventName);

        switch(eventName) {
            // Both close events return focus to the home panel.
            case "Close":
            case "SubClose":
                subHome.Select();
                break;

            case "CUSTOM":
                pressCustom();
                break;
            case "CONTINUE":
                pressContinue();
                break;
            case "NEWGAME":
                pressNewGame();
                break;
            case "SETTINGS":
                // Swaps panels: home loses focus and its footer hides, while settings appears and
                // takes focus.
                subHome.Deselect();
                subHome.FooterBar.DisappearInstantly();
                subSettings.Appear();
                subSettings.Select();
                break;
            case "EXIT":

                _mode = HomeMode.Exit;
                close();
                break;
            case "CREDITS":
                StartCoroutine(execCredits());
                break;
            default:
                Debug.LogWarning("not implem event:" + eventName);
                break;
        }
    }

    IEnumerator execCredits() {
        // Interaction stays off while the credits overlay exists. The overlay gets a no-input time
        // of 2 once opened, and the home screen gets the same after it goes away.
        setInteractable(false);
        TiniesOverlay cOvl = null;
        TiniesOverlay.openOverlay(TiniesOverlays.credits, ovl => { cOvl = ovl; });

        yield return new WaitUntil(() => cOvl != null);
        cOvl.SetNoInputTime(2);

        yield return new WaitUntil(() => cOvl == null);
        setInteractable(true);
        SetNoInputTime(2);
    }


    /// <summary>
    /// Adds the runtime save's display name, or -none-, and whether the Continue button should
    /// show.
    /// </summary>
    public override string stringify() {
        var self = base.stringify();
        var runtime = SaveMgr.SaveRuntime;
        self += " +save:" + (runtime != null ? runtime.DisplayName : "-none-");

        if(subHome != null) {
            self += subHome.mustDisplayContinueButton() ? " +CONTINUE" : " -CONTINUE";
        }

        return self;
    }

    #endregion
}
