/*
 * FMOD debug tab on F2, digit 2 or numpad 2. It gathers audio state into three buffers of one log.
 * Statics holds the bank version and lines pushed through logEvent. Dynamics is rebuilt on every
 * output pass from the FmodWrapper's global parameters, biome and music state. Emitters receives
 * filtered emitter messages. The static instance is set in create and the buffers in setup, and
 * the static helpers write through both. FmVersionShow and FmBusVolume are found in the scene when
 * the tab becomes visible.
 */
using debugor;
using fwp.verbosity;
using UnityEngine;
using UnityEngine.InputSystem;

public class DebugFmod:DebugLayerTinies
{
    /// <summary>
    /// Set in create; both static logging helpers return null while it is unset.
    /// </summary>
    public static DebugFmod instance;

    //sections
    private GuiLogs bufferStatics, bufferDynamics, bufferEmitters;
    //drivers
    private FmVersionShow fmVersion;
    private FmBusVolume fmBus;

    //main
    protected override string GetTabDescription()
    {
        return "fmod details";
    }

    protected override void create()
    {
        base.create();
        instance = this;

        mods.Add(
            new ModuleUnlockKeys(this, new()
            {
                defaultKey = Key.F2,
                digit = Key.Digit2,
                numpad = Key.Numpad2,
            })
        );

    }
    protected override void setup()
    {
        base.setup();
        // All three buffers belong to the one log returned here; statics is that log's built-in
        // static buffer.
        DebugGuiLog log = optiInLog();
        bufferStatics = log.Statics;
        bufferDynamics = log.addBuffer("dynamics");
        bufferEmitters = log.addBuffer("emitters",30);
    }

    protected override System.Enum getTerbosity()
    {
        return VerbosityUniversal.FMOD;
    }
    protected override void reactVisible()
    {
        base.reactVisible();
        //on become active

        if(fmVersion == null)
            fmVersion = GameObject.FindAnyObjectByType<FmVersionShow>();
        if(fmBus == null)
            fmBus = GameObject.FindAnyObjectByType<FmBusVolume>();

        // Each show wipes statics, so event lines logged earlier through logEvent are dropped and
        // replaced by the bank version line.
        bufferStatics.clear();
        FmVersionShow fmver = GameObject.FindAnyObjectByType<FmVersionShow>();
        if (fmver!=null)
        {
            bufferStatics.append("banks:" + fmver.fmVersion);
        }

    }

    protected override DebugGuiLog solveOutput(DebugGuiLog gui)
    {
        base.solveOutput(gui);
        //debugor
        bufferDynamics.clear();
        // Before the wrapper exists, only this one line is shown and the rest of the listing is
        // skipped.
        if(FmodWrapper.Wrapper == null)
        {
            bufferDynamics.append("wrapper not ready");
            return gui;
        }

        if(fmBus!=null)
            bufferDynamics.append("fm bus volume : "+fmBus.getFmodBusVolume());
        append(FmodWrapper.Wrapper.mute_ambience);
        append(FmodWrapper.Wrapper.ambience);
        bufferDynamics.append("[active biome]");
        append(FmodWrapper.Wrapper.Biomes.fmBiomes);
        append(FmodWrapper.Wrapper.Biomes.fmBiomePhases);
        bufferDynamics.append("[music]");
        bufferDynamics.append("emitter:"+FmodWrapper.Wrapper.Biomes.musicEmitter.name);
        bufferDynamics.append("param.circus:"+FmodWrapper.Wrapper.musicParamCircus);
        foreach(SndBiomes.BiomeAssoc biome in FmodWrapper.Wrapper.Biomes.biomes)
        {
            bufferDynamics.append("  "+biome.ToString());
        }
        append(FmodWrapper.Wrapper.Biomes.mute_music);
        append(FmodWrapper.Wrapper.happiness_progress);
        append(FmodWrapper.Wrapper.biome_change_by_foot);
        append(FmodWrapper.Wrapper.giga_presence);
        append(FmodWrapper.Wrapper.isTinyMoving);
        append(FmodWrapper.Wrapper.umbrella);
        append(FmodWrapper.Wrapper.is_sliding);
        append(FmodWrapper.Wrapper.is_diving);
        append(FmodWrapper.Wrapper.is_underground);
        append(FmodWrapper.Wrapper.is_grappling);
        append(FmodWrapper.Wrapper.redcar);
        append(FmodWrapper.Wrapper.fridge);

        return gui;
    }

    /// <summary>
    /// A null tracker logs a warning and is skipped, so one missing parameter does not stop the
    /// rest of the listing.
    /// </summary>
    private void append(FmodTrackerGlobalParameter tracker)
    {
        if(tracker == null)
        {
            Debug.LogWarning("can't append to buffer null tracker");
            return;
        }
        bufferDynamics.append( tracker.stringify() );
    }

    //statics
    public static string logEvent(string line, Component tar=null)
    {
        if(instance==null)
            return null;
        string display = " @"+Time.frameCount+" "+line;
        instance.bufferStatics.append(display);
        return display;
    }
    /// <summary>
    /// Footstep and surface_ messages are filtered out. The rest are stored as "name ► frame:msg",
    /// so emitter "Door" at frame 42 with "start" gives "Door ► 42:start".
    /// </summary>
    public static string logEmitterEvent(string msg, FMODUnity.StudioEventEmitter emitter)
    {
        if(instance==null)
            return null;
        if(msg.Contains("footstep"))
            return null;
        if(msg.Contains("surface_"))
            return null;

        string display_debug = emitter.name + " ► " + Time.frameCount + 
        ":" + msg;
        instance.bufferEmitters.append(display_debug);

        return display_debug;
    }
}
