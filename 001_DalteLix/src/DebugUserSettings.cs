/*
 * A debug tab, opened with F3, 3 or numpad 3, for user settings and a few global debug switches.
 * create registers the keys and the static instance. setup adds an "events" log buffer that add
 * writes to, and forces god mode off in PlayerPrefs. Each show dumps the language, audio and
 * graphics settings into the statics log. Each draw shows a right-edge column with god mode,
 * loading or unloading the benchmark scene, showing or hiding filterable UI, and resolution
 * logging.
 */
using fwp.scenes;
using debugor;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class DebugUserSettings : DebugLayer
{
    private const string scene_benchmark ="benchmark";
    
    private bool is_god;
    private const string _ppref_god = "god_mode";

    /// <summary>
    /// Set in create, which runs before setup here, so other code can reach add through it.
    /// </summary>
    public static DebugUserSettings instance;
    private GuiLogs logs_resolution;
    private GuiLogs logs_events;
    private bool _bench;

    protected override string GetTabDescription()
    {
        return "user.settings (F3)";
    }

    protected override void create()
    {
        base.create();
        instance = this;
        mods.Add(new ModuleUnlockKeys(this, new ModuleUnlockKeys.Keys()
        {
            defaultKey = Key.F3,
            digit = Key.Digit3,
            numpad = Key.Numpad3
        }));
    }

    protected override void setup()
    {
        base.setup();
        this.optiInLog(25);
        this.logs_events = this.logs.addBuffer("events");
        // Written on every setup, so isGod reads false each run until the button is pressed.
        PlayerPrefs.SetInt(_ppref_god, 0);
    }

    protected override void reactVisible()
    {
        base.reactVisible();
        
        logs.Statics.clear();
        logs.Statics.append("languages");
        logs.Statics.append(TiniesUserConfs.conf_language.stringify());

        logs.Statics.append("audios");
        logs.Statics.append(TiniesUserConfs.audio_volume_master.stringify());        
        logs.Statics.append(TiniesUserConfs.audio_volume_music.stringify());
        logs.Statics.append(TiniesUserConfs.audio_volume_sfx.stringify());
        logs.Statics.append(TiniesUserConfs.audio_global_mute.stringify());
        
        logs.Statics.append("graphics");
        logs.Statics.append(TiniesUserConfs.graphics_screen_fullscreen.stringify());
        logs.Statics.append(TiniesUserConfs.graphics_screen_resolution.stringify());         
    }

    /// <summary>
    /// Depends on setup having run, because the events buffer is created there.
    /// </summary>
    public void add(string userEvent)
    {
       this.logs_events.append(userEvent);
    }
    
    private void checkBenchmarkPresence()
    {               
        _bench=SceneManager.GetSceneByName(scene_benchmark).isLoaded;
    }
    
    protected override void drawContent()
    {
        base.drawContent();
        
        guiPosition.x = Screen.width - BtnSizeW;
        guiPosition.y = 0;
        
        // Re-read from PlayerPrefs on every draw, so a change stored elsewhere shows on the next
        // frame.
        is_god = isGod();
        if (drawButton("god mode : "+is_god))
        {
            is_god = !is_god;
            PlayerPrefs.SetInt(_ppref_god, is_god ? 1 : 0);
        }

        // The label reads "+benchmark" when the tool believes the scene is absent and "-benchmark"
        // when present. _bench is flipped locally after the request and does not query the scene.
        if (drawButton((this._bench ?"-":"+")+scene_benchmark))
        {
            if (!this._bench)
            {
                SceneLoader.loadScene(scene_benchmark);
            }
            else
            {
                SceneUnloader.unloadScene(scene_benchmark);
            }
            this._bench = !this._bench;
        }

        // The flag starts true. Each press flips it and applies show or hide to every entry in
        // iUiFilterable.list.
        if (drawButton("filterable "+(filterable_on?"ON":"OFF")))
        {
            this.filterable_on=!this.filterable_on;
            foreach (var filter in iUiFilterable.list)
            {
                if(this.filterable_on) filter.show();
                else filter.hide();
            }
        }        
        
        if (drawButton("log resolutions"))
        {
            TiniesUserConfs.graphics_screen_resolution.logDetails();
        }  
        if (drawButton("dump resolutions"))
        {
            // The buffer is created on the first dump, then reused and cleared on each later dump.
            if (this.logs_resolution == null) 
            {
                this.logs_resolution = this.logs.addBuffer("resolution");
            }
            this.logs_resolution.clear();
            string[] resolutions = TonfScreenResolution.GetMonitorResolutions(false, false);
            for (int index = 0; index < resolutions.Length; ++index)
            {
                // The entry whose index equals the current display resolution index gets a " > "
                // prefix. The index is fetched again on every iteration.
                if (index == TiniesUserConfs.graphics_screen_resolution.getDisplayResolutionIndex())
                {
                    logs_resolution.append(" > " + resolutions[index]);
                }
                else
                {
                    logs_resolution.append(resolutions[index]);
                }
            }
        }      
    }

    public static bool isGod()
    {
        // A missing key defaults to 0 and reads as false. Only the value 1 counts as on.
        return PlayerPrefs.GetInt(_ppref_god, 0) == 1;
    }

    private bool filterable_on = true;
}
