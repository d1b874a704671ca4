/*
 * Wraps FMOD Studio control behind one shared instance, which Wrapper creates on first use. The
 * constructor creates trackers for named global parameters. refresh caches every active scene
 * StudioEventEmitter and binds the music emitter; the play, stop and key-off helpers then find
 * emitters in that cache by name fragment and log each one they act on. VCA volumes are read and
 * set by "vca:/" path, and only in play mode. Special moments go either to a global parameter or
 * to the music emitter's circus parameter. The static shortcuts route through Wrapper, so
 * name-based calls find nothing until refresh has run.
 */
using System;
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using fwp.save;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Rendering.Universal;

public class FmodWrapper {
  /// <summary>
  /// Holds the last value passed to setupAmbiance.
  /// </summary>
  public string current_ambience;
  /// <summary>
  /// Holds the shared instance. Every constructor call overwrites it, so a later new FmodWrapper()
  /// replaces the one Wrapper returns.
  /// </summary>
  static FmodWrapper _wrapper;

  [Serializable]
  public struct FloatParam {
    public string name;
    public float  value;
  }

  [Serializable]
  public struct MusicParams {
    public SdStatics.FMODBiome      biomeName;
    public SdStatics.FMODBiomeState biomeState;
  }

  /// <summary>
  /// Registers itself as the shared instance before creating the parameter trackers, so Wrapper
  /// calls made afterwards reuse this object.
  /// </summary>
  public FmodWrapper() {
    _wrapper = this;
    initStaticParameters();
  }

  /// <summary>
  /// Each tracker is created with the global parameter name used in the FMOD project, and some
  /// differ from the field names: is_diving uses "diver" and fmBiomes uses "biomes".
  /// </summary>
  void initStaticParameters() {
    if (ingame_pause == null) ingame_pause        = new FmodTrackerGlobalParameter("ingame_pause");
    if (giga_presence == null) giga_presence      = new FmodTrackerGlobalParameter("giga_presence");
    if (ambience == null) ambience                = new FmodTrackerGlobalParameter("AmbienceType");
    if (daynight == null) daynight                = new FmodTrackerGlobalParameter("DayNightCycle");
    if (globalVillageState == null) globalVillageState =
      new FmodTrackerGlobalParameter("GameState");
    if (isTinyMoving == null) isTinyMoving        = new FmodTrackerGlobalParameter("is_tiny_moving");
    if (mute_ambience == null) mute_ambience      = new FmodTrackerGlobalParameter("mute_ambience");
    if (umbrella == null) umbrella                = new FmodTrackerGlobalParameter("umbrella");
    if (fmBiomes == null) fmBiomes                = new FmodTrackerGlobalParameter("biomes");
    if (fmBiomePhases == null) fmBiomePhases      = new FmodTrackerGlobalParameter("biome_states");
    if (biome_change_by_foot == null) biome_change_by_foot =
      new FmodTrackerGlobalParameter("biome_change_by_foot");
    if (mute_music == null) mute_music        = new FmodTrackerGlobalParameter("mute_music");
    if (is_underground == null) is_underground    = new FmodTrackerGlobalParameter("is_underground");
    if (is_sliding == null) is_sliding            = new FmodTrackerGlobalParameter("is_sliding");
    if (is_diving == null) is_diving              = new FmodTrackerGlobalParameter("diver");
    if (is_grappling == null) is_grappling        = new FmodTrackerGlobalParameter("grappler");
    if (redcar == null) redcar                    = new FmodTrackerGlobalParameter("redcar");
    if (fridge == null) fridge                    = new FmodTrackerGlobalParameter("fridge");
    if (happiness_progress == null) happiness_progress =
      new FmodTrackerGlobalParameter("happiness_progress");
  }

  /// <summary>
  /// This is false in edit mode, where the VCA helpers return early without touching FMOD.
  /// </summary>
  public static bool    FmodPresence { get { return Application.isPlaying; } }
  public static FmodWrapper   Wrapper {
    get {
      // Creates the instance on first use. The constructor stores it in _wrapper, so later reads
      // return the same object.
      if (_wrapper == null) {
        return new FmodWrapper();
      } else {
        return _wrapper;
      }
    }
  }
  // ------------------------------------------
  // AMBIENCE
  // ------------------------------------------
  public SndBiomes Biomes { get { return SaveDispatcher.Fetch<SndBiomes>(); } }
  /// <summary>
  /// The values 0 to 2 are sent unchanged to the umbrella global parameter by umbrella_state.
  /// </summary>
  public enum UmbrellaState {
    normal,   // 0
    courant,  // 1
    planing   // 2
  }

  /// <summary>
  /// Rebuilds the emitter cache from every active StudioEventEmitter in the scene, so name lookups
  /// see only the emitters that existed at the last refresh.
  /// </summary>
  public void refresh() {
    emitters.Clear();
    emitters.AddRange(GameObject.FindObjectsByType<StudioEventEmitter>(FindObjectsSortMode.None));

    // The music emitter is looked up only while it is unset or destroyed, so a found emitter is
    // kept across refreshes. The circus parameter tracker is bound to it at the same moment.
    if (musicEmitter == null) {
      musicEmitter = Wrapper.getGlobalEmitter("music-global-event");
      if (musicEmitter != null) {
        musicParamCircus = new FmodTrackerEmitterParameter(musicEmitter, "circus");
      }
    }
  }

  /// <summary>
  /// Sets the ambience to the none type and reports entering the none biome to the biome sound
  /// state fetched through SaveDispatcher.
  /// </summary>
  public void SetupSilence() {
    setupAmbiance(SdStatics.AmbianceType.none);
    Biomes.onEnterBiome(SdStatics.FMODBiome.none);
  }

  public void setupAmbiance(SdStatics.AmbianceType at) {
    // The enum member's name is the value sent; for example, AmbianceType.none becomes "none".
    setupAmbiance(at.ToString());
  }

  public void setupAmbiance(string globalParamValue) {
    current_ambience = globalParamValue;
    ambience.setValue(globalParamValue);
  }

  public void setupTime(float time = 0) {
    // Hours are clamped to 0..24, so 30 becomes 24 and -2 becomes 0. Outside play mode nothing is
    // sent.
    time = Mathf.Clamp(time, 0, 24);
    if (Application.isPlaying) {
      daynight?.setValue(time);
    }
  }

  // ------------------------------------------
  // GIGA
  // ------------------------------------------
  public void setIsTinyMoving(float is_moving) {
    isTinyMoving.setValue(is_moving);
  }

  // ------------------------------------------
  // AUDIO EMITTERS
  // ------------------------------------------
  public List<StudioEventEmitter>   emitters = new List<StudioEventEmitter> { };

  /// <summary>
  /// Scans the cache in order and returns the first emitter whose GameObject name contains the
  /// fragment, skipping destroyed entries. FindObjectsSortMode.None leaves the order unspecified,
  /// so a fragment that matches several emitters may return any of them. Returns null when nothing
  /// matches or refresh has not filled the cache.
  /// </summary>
  public StudioEventEmitter         getGlobalEmitter(string nameContains) {
    if (emitters.Count > 0) {
      for (int i = 0; i < emitters.Count; i++) {
        if (emitters[i] == null) {
          continue;
        }

        if (emitters[i].name.Contains(nameContains)) {
          return emitters[i];
        }
      }
    }

    return null;
  }

  public void playGlobalEmitter(string emitterNameCtns) {
    var emit = getGlobalEmitter(emitterNameCtns);
    playSpecificEmitter(emit);
  }

  public void stopGlobalEmitter(string emitterNameCtns) {
    var emit = getGlobalEmitter(emitterNameCtns);
    stopSpecificEmitter(emit);
  }

  /// <summary>
  /// Null emitters are ignored, so the name-based play and stop helpers do nothing when a lookup
  /// fails. A non-empty context is appended to the log as name:play(context).
  /// </summary>
  public void playSpecificEmitter(StudioEventEmitter emitter, string context = "") {
    if (emitter == null) { return; }
    string log = emitter.name + ":play";
    if (context.Length > 0) { log += "(" + context + ")"; }
    DebugFmod.logEmitterEvent(log, emitter);
    emitter.Play();
  }

  public void playSpecificEmitterSafe(StudioEventEmitter emitter, string context = "") {
    if (emitter == null) { return; }

    // Skips emitters that are already playing, so a repeated call does not restart the event.
    if (emitter.IsPlaying()) { return; }

    playSpecificEmitter(emitter, context);
  }

  public void playEmitterSFX(StudioEventEmitter emitter, string context = "") {
    if (emitter == null) { return; }
    string log = emitter.name + ":play";
    if (context.Length > 0) { log += "(" + context + ")"; }
    DebugFmod.logEmitterEvent(log, emitter);
    emitter.Play();
  }

  public void stopEmitter(string globalName) {
    StudioEventEmitter emit = getGlobalEmitter(globalName);
    stopSpecificEmitter(emit);
  }
  public void stopSpecificEmitter(StudioEventEmitter emitter, string context = "") {
    if (emitter == null) { return; }
    string log = emitter.name + ":stop";
    if (context.Length > 0) { log += "(" + context + ")"; }
    DebugFmod.logEmitterEvent(log, emitter);
    emitter.Stop();
  }

  public void keyOffSpecificEmitter(string emitterGlobalNameCtns) {
    var emit = getGlobalEmitter(emitterGlobalNameCtns);
    keyOffSpecificEmitter(emit);
  }

  public void keyOffSpecificEmitter(StudioEventEmitter emitter) {
    if (emitter == null) { return; }

    // Key-off lets the running event move past a sustain point instead of stopping it.
    emitter.EventInstance.keyOff();
    DebugFmod.logEmitterEvent("[KOFF]", emitter);
  }

  public void playAtPosition(StudioEventEmitter emitter, Vector3 position, string context = "") {
    if (emitter == null) {
      return;
    }
    string toLog = emitter.name + ":play at position " + position;
    if (context.Length > 0) {
      toLog += "(" + context + ")";
    }
    DebugFmod.logEmitterEvent(toLog, emitter);
    // Fires a separate one-shot instance of the emitter's event at the given position and leaves
    // the emitter's own instance untouched.
    RuntimeManager.PlayOneShot(emitter.EventReference, position);
  }

  /// <summary>
  /// Edits the Params entry stored on the emitter, not a running instance. The parameter name must
  /// exist there, since findParamRef yields null otherwise.
  /// </summary>
  public static void updateInitialParameterValue
      (StudioEventEmitter emitter, string param, float value) {
    ParamRef paramRef = findParamRef(emitter, param);
    paramRef.Value = value;
  }

  static ParamRef findParamRef(StudioEventEmitter emitter, string param) {
    // Matches names exactly and case-sensitively; the first matching entry wins.
    for (int i = 0; i < emitter.Params.Length; i++) {
      var paramRef = emitter.Params[i];
      if (paramRef.Name == param) {
        return paramRef;
      }
    }

    return null;
  }

  // ------------------------------------------
  public void setMuteIGMusicAndAmb(bool mute, string context = "") {
    // Mutes ambience through the global parameter (1 for muted, 0 for not) and passes the flag on
    // to the biome sound state when there is one.
    mute_ambience?.setValue(mute ? 1 : 0);
    Biomes?.mute(mute);
  }

  // ------------------------------------------
  // AMBIENCE LIVING
  // ------------------------------------------
  public void SetGlobalParameter(string parameterName, float value) {
    // Null or empty names are ignored and never sent to the Studio system.
    if (string.IsNullOrEmpty(parameterName)) {
      return;
    }
    RuntimeManager.StudioSystem.setParameterByName(parameterName, value);
  }
  public void SetGlobalParameterLabel(string parameterName, string label) {
    if (string.IsNullOrEmpty(parameterName)) {
      return;
    }
    RuntimeManager.StudioSystem.setParameterByNameWithLabel(parameterName, label);
  }

  // ------------------------------------------
  // VCA
  // ------------------------------------------
  public float getVCAVolume(SdStatics.VCA vca) {
    if (!FmodPresence) {
      // Reports full volume outside play mode.
      return 1;
    }
    VCA volMaster;
    // The path is built from the enum name; for example, VCA.MUSIC gives "vca:/MUSIC".
    RuntimeManager.StudioSystem.getVCA("vca:/" + vca, out volMaster);
    if (volMaster.isValid() == false) {
      Debug.LogError("vca:" + vca + " is INVALID?");
      // A missing VCA reads as silent (0) after an error is logged.
      return 0f;
    }

    float vol;
    volMaster.getVolume(out vol);
    return vol;
  }

  public void setVCAVolumeNormalized(SdStatics.VCA vca, float volume_normalized) {
    if (!FmodPresence) {
      return;
    }
    // Clamps to 0..1, so 1.5 is applied as 1.
    float vol = Mathf.Clamp01(volume_normalized);

    // Only MASTER, MUSIC and SFX are applied; other values do nothing.
    switch(vca) {
      case SdStatics.VCA.NONE:
        break;
      case SdStatics.VCA.MASTER:
      case SdStatics.VCA.MUSIC:
      case SdStatics.VCA.SFX:
        VCA volMaster;
        RuntimeManager.StudioSystem.getVCA("vca:/" + vca, out volMaster);

        if (volMaster.isValid()) {
          volMaster.setVolume(vol);
        } else {
          Debug.LogWarning("VCA not found: " + vca);
        }
        break;
      default:
        break;
    }
  }

  /// <summary>
  /// Mutes by setting volume 0 and unmutes by setting 1, so an earlier volume is not restored. The
  /// VCA is checked here and looked up again inside setVCAVolumeNormalized.
  /// </summary>
  public void muteVCAVolume(SdStatics.VCA vca, bool state) {
    if (!FmodPresence) {
      return;
    }

    switch(vca) {
      case SdStatics.VCA.NONE:
        break;
      case SdStatics.VCA.MASTER:
      case SdStatics.VCA.MUSIC:
      case SdStatics.VCA.SFX:
        VCA volMaster = new VCA();
        RuntimeManager.StudioSystem.getVCA("vca:/" + vca, out volMaster);

        if (volMaster.isValid()) {
          if (state) {
            setVCAVolumeNormalized(vca, 0);
          } else {
            setVCAVolumeNormalized(vca, 1);
          }
        } else {
          Debug.LogWarning("VCA not found: " + vca);
        }
        break;
      default:
        break;
    }
  }

  // ------------------------------------------
  // VAGUE PARAMS
  // ------------------------------------------
  string GetSpecialMomentParameter(SdStatics.SpecialMoment specialMoment) {
    // circus maps to no global parameter because it is driven through the music emitter's circus
    // parameter. Every other moment uses its enum name as the parameter name.
    switch(specialMoment) {
      case SdStatics.SpecialMoment.circus:
        return null;
      default:
        return specialMoment.ToString();
    }
  }

  public void UpdateSpecialMoment(SdStatics.SpecialMoment specialMoment, float value) {
    var specialMomentParameter = GetSpecialMomentParameter(specialMoment);
    switch(specialMoment) {
      case SdStatics.SpecialMoment.circus:
        // Needs musicParamCircus, which refresh creates only when it finds the music emitter.
        musicParamCircus.setValue(value);
        break;
      default:
        if (specialMomentParameter != null) {
          SetGlobalParameter(specialMomentParameter, value);
        }
        break;
    }
  }

  public void UpdateSpecialMoment(SdStatics.SpecialMoment specialMoment, string value) {
    var specialMomentParameter = GetSpecialMomentParameter(specialMoment);
    // Label updates never reach circus, because its parameter name is null.
    if (specialMomentParameter != null) {
      SetGlobalParameterLabel(specialMomentParameter, value);
    }
  }

  public void StopAllEventsInBusByName(string busName) {
    // Stops every event on "bus:/" plus the name and lets them fade out.
    var bus = RuntimeManager.GetBus("bus:/" + busName);
    bus.stopAllEvents(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
  }

  // ------------------------------------------
  // MUSIC EMITTERS
  // ------------------------------------------
  public void SetHappinessLevel(int level) {
    happiness_progress.setValue(level);
  }

  public void SetVillageEvent(int level) {
    // Sets the parameter on the music emitter directly, so refresh must have found that emitter
    // first.
    musicEmitter.SetParameter("village_event", level);
  }

  public void SetVillageSinging(int level) {
    musicEmitter.SetParameter("village_singing", level);
  }

  public StudioEventEmitter musicEmitter;
  public FmodTrackerEmitterParameter musicParamCircus;
  // ------------------------------------------
  // STATIC ACCESS
  // ------------------------------------------
  public static void sfx_jingles_village_feature() {
    // Goes through Wrapper and a name lookup, so it plays nothing until refresh has cached a
    // matching emitter.
    Wrapper.playGlobalEmitter("jingles/village_feature");
  }

  public void setPaused(bool paused) {
    // Pause is sent as 1 and resume as 0.
    ingame_pause?.setValue(paused ? 1 : 0);
  }

  public static void sfx_open_close() {
    Wrapper.playGlobalEmitter("ui_open_close");
  }

  public static void umbrella_state(UmbrellaState state) {
    // The cast gives 0, 1 or 2 and Floor leaves it unchanged, so planing sends 2.
    Wrapper.umbrella.setValue(Mathf.Floor((int)state));
  }

  // ------------------------------------------
  // STATIC PARAMETERS
  // ------------------------------------------
  public FmodTrackerGlobalParameter daynight;
  public FmodTrackerGlobalParameter globalVillageState;
  public FmodTrackerGlobalParameter ingame_pause;
  public FmodTrackerGlobalParameter mute_ambience;
  public FmodTrackerGlobalParameter ambience;
  public FmodTrackerGlobalParameter fmBiomes;
  public FmodTrackerGlobalParameter fmBiomePhases;
  public FmodTrackerGlobalParameter biome_change_by_foot;
  public FmodTrackerGlobalParameter mute_music;
  public FmodTrackerGlobalParameter giga_presence;
  public FmodTrackerGlobalParameter isTinyMoving;
  public FmodTrackerGlobalParameter umbrella;
  public FmodTrackerGlobalParameter is_underground;
  public FmodTrackerGlobalParameter is_sliding;
  public FmodTrackerGlobalParameter is_diving;
  public FmodTrackerGlobalParameter is_grappling;
  public FmodTrackerGlobalParameter redcar;
  public FmodTrackerGlobalParameter fridge;
  public FmodTrackerGlobalParameter happiness_progress;
  public FmodTrackerGlobalParameter circus;
}
