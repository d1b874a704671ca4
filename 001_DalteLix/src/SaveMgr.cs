/*/

Outils pour les fichiers de save

/*/
using Cysharp.Threading.Tasks;
using System;
using System.IO;
using fwp.save;
using fwp.settings;
using UnityEngine;

public static class SaveMgr
{
  /// <summary>
  /// Used both as the fallback save file name and as the HeavyMgr and log channel key.
  /// </summary>
  public const string save_default_load_editor = "save";
  /// <summary>
  /// Set through lockSaving. Unlike _savingLock, it makes asyncSave log a warning when it refuses.
  /// </summary>
  static bool _saveLocked;


  public static string DefaultFilePath => SaveFileSystem.System.GetStoragePath() + "save.save";


  /// <summary>
  /// Always false, so the check in asyncSave never blocks.
  /// </summary>
  public static bool IsSystemDisabled
  {
    get => false;
  }


  /// <summary>
  /// Reads false and ignores writes, so assignSave always sets ramOnly to false.
  /// </summary>
  public static bool IsSaveEphemeral
  {
    get
    {
      return false;
    }
    set
    {

    }
  }


  /// <summary>
  /// There are two slots: the runtime slot is used in play mode and the view slot in the editor
  /// outside play mode. Both assignSave and SaveActive choose between them with
  /// Application.isPlaying.
  /// </summary>
  static TiniesSaveDispatcher state_runtime;
  static TiniesSaveDispatcher state_view;

  public static TiniesSaveDispatcher SaveActive
  {
    get
    {
      // override receiver during editor
      if (Application.isPlaying) return SaveRuntime;
      return SaveView;
    }
  }

  /// <summary>
  /// Returns null outside play mode even when state_runtime still holds a dispatcher.
  /// </summary>
  public static TiniesSaveDispatcher SaveRuntime
  {
    get
    {
      // do not run that at non play
      if (!Application.isPlaying) return null;
      return state_runtime;
    }
  }

  public static TiniesSaveDispatcher SaveView => state_view;
  public static bool HasSave => SaveActive != null;
  /// <summary>
  /// True only while the locked part of asyncSave runs; concurrent calls return at once.
  /// </summary>
  static bool _savingLock;
  public static bool IsSaving => _savingLock;

  public static void lockSaving(bool disabled)
  {
    if (_saveLocked != disabled) _saveLocked = disabled;
  }


  /// <summary>
  /// Unless forced, does nothing once SaveFileSystem.System exists. Otherwise it constructs a
  /// TiniesSaveSystemIO and drops the reference, and runtimeBoot checks SaveFileSystem.System again
  /// right after.
  /// </summary>
  public static void setupFileSystem(bool force = false)
  {
    if (!force && SaveFileSystem.System != null) return;
    // create system
    new TiniesSaveSystemIO();
  }

  public static void runtimeBoot()
  {
    if (!Application.isPlaying)
    {
      Debug.LogError("not playing ?");
      return;
    }
    Terbosity.flow(save_default_load_editor, "BOOT.runtime");

    Debug.LogWarning("save.dataPath: <b>" + Application.dataPath + "</b>");
    Debug.LogWarning("save.persistentDataPath: <B>" + Application.persistentDataPath + "</b>");



    setupFileSystem();
    if (SaveFileSystem.System == null)
    {
      Debug.LogWarning("save.soft lock : no file system setup yet");
      return;
    }
    // A fresh save is created only when loading the user file fails.
    if (!doLoad())
    {
      doCreate();
    }
  }



  /// <summary>
  /// Stores the dispatcher in the slot for the current mode. Null just empties that slot; a
  /// non-null dispatcher is notified and has ramOnly set.
  /// </summary>
  public static void assignSave(TiniesSaveDispatcher sd)
  {
    if (Application.isPlaying) state_runtime = sd;
    else state_view = sd;

    if (sd == null)
    {
      return;
    }
    // datatype handles
    sd.onAssignedToSlot();
    sd.ramOnly = IsSaveEphemeral;
  }


  public static void saveInstant()
  {
    state_runtime.trySave();
  }
  /// <summary>
  /// saveGazibo, saveCheckpoint and edSave start asyncSave without awaiting it, so they return
  /// before the write happens.
  /// </summary>
  public static void saveGazibo()
  {
    asyncSave("gazibo", true);
  }

  public static void saveCheckpoint(OisterCheckpoint checkpoint, string context)
  {
    asyncSave("cp#" + checkpoint.name + ":" + context, showFeedback: true);
  }

  public static void edSave(string context)
  {
    asyncSave("(ed)" + context, showFeedback: true);
  }

  /// <summary>
  /// The callback runs after asyncSave completes, including when asyncSave returned early without
  /// saving.
  /// </summary>
  public static async UniTask saveTravel(System.Action onCompletion = null)
  {
    await asyncSave("travel"); // open transition
    onCompletion?.Invoke();
  }


  public static async UniTask saveQuit()
  {
    await asyncSave("quit");
  }

  public static async UniTask saveDebug(System.Action onCompletion = null)
  {
    await asyncSave("debug");
    onCompletion?.Invoke();
  }


  /// <summary>
  /// Calls made while a save is running are dropped, not queued. The lock is released even if an
  /// await throws.
  /// </summary>
  static async UniTask asyncSave(string saveContext, bool showFeedback = false)
  {
    // Each early return happens before HeavyMgr.Begin and before the lock is taken.
    if (!HasSave) return;
    if (_savingLock) return;
    if (IsSystemDisabled) return;
    if (_saveLocked)
    {
      Debug.LogWarning("can't : save() is locked");
      return;
    }

    HeavyMgr.Instance.Begin(save_default_load_editor, saveContext);

    if (showFeedback && CommonUiMgr.instance != null)
    {
      CommonUiMgr.instance.saveFeedback?.call();
    }

    bool isDirty = SaveActive.IsDirty;

    if (string.IsNullOrEmpty(saveContext))
      saveContext = "-no context-";

    _savingLock = true;
    try
    {
    // Map and gather steps run only in play mode; an editor view save goes straight to the delays
    // and trySave.
    if (Application.isPlaying)
    {
      await saveMap();
      // gather reports whether anything changed; only a true result marks the runtime save dirty.
      if (!await state_runtime.gather())
      {
        Debug.LogWarning("not dirty after gather > nothing changed ?");
      }
      else
      {
        state_runtime.setDirty("gather@save");
      }
    }

    // The fixed waits here add about 1.11 s, on top of the 1 s wait in saveMap.
    await UniTask.WaitForSeconds(0.78f);

    TiniesAchievements.Instance?.checkAll();
    await UniTask.WaitForSeconds(0.33f);
    // Uses SaveActive rather than state_runtime, so outside play mode the view save is written.
    SaveActive.trySave();
    }
    finally
    {
    _savingLock = false;
    HeavyMgr.Instance.End(save_default_load_editor);
    }
  }


  static async UniTask saveMap()
  {
    // With no map it returns at once, skipping the 1 s wait. With a map layer, the fog texture is
    // passed to MapFogSerializor between two frame waits.
    var map_dispatcher = DalteLix.Map.Map.instance;
    if (map_dispatcher == null)
    {
      Debug.LogWarning("no map present, nothing to save");
      return;
    }
    var mapLayer = map_dispatcher.GetLayerOfType<DalteLix.Map.BaseMapLayer>();
    if (mapLayer != null)
    {
      await UniTask.NextFrame();
      MapFogSerializor.Instance.inject(mapLayer.GetSerializedFogTexture());
      await UniTask.NextFrame();
    }

    await UniTask.WaitForSeconds(1);
  }


  /// <summary>
  /// only happens once when launch start nav on kernel
  /// </summary>
  public static TiniesSaveDispatcher doCreate(string fileName = null)
  {
    if (string.IsNullOrEmpty(fileName))
    {
      fileName = getUserFileName();
    }


    // Assigning before asyncSave matters because asyncSave returns early without a save. The
    // "create" save is not awaited.
    var rv = new TiniesSaveDispatcher(fileName);
    assignSave(rv);
    asyncSave("create");

    return rv;
  }

  /// <summary>
  /// for example when go gazibo with no save running
  /// </summary>
  public static void unloadRuntime()
  {
    assignSave(null);
  }

  public static string getUserFileName()
  {
    // In the editor outside play mode it uses the stored selection, and in builds the first *.save
    // file in storage. In editor play mode it uses neither, so it falls back to "save". Text from
    // the first dot is cut, so "slot2.save" becomes "slot2", while a name starting with a dot is
    // kept whole.
    string selFile = null;
    // file selection
    if (Application.isEditor && !Application.isPlaying)
    {
      selFile = getSelectedSaveUid();
    }
    else if (!Application.isEditor)
    {
      selFile = getDirectoryFirstFileName();
    }

    if (string.IsNullOrEmpty(selFile))
    {
      selFile = save_default_load_editor;
    }

    int dotIndex = selFile.IndexOf(".");
    if (dotIndex > 0)
    {
      selFile = selFile.Substring(0, dotIndex);
    }

    return selFile;
  }

  /*

editor support for debugging features like grant.all

  */

  public static void edFetchSave()
  {
    // Loads only when no save is present; the second check reports if that load failed too.
    if (!HasSave)
    {
      Debug.LogWarning("no save present : loading default");
      SaveMgr.doLoad();
    }

    if (!HasSave)
    {
      Debug.LogWarning("can't load save ?");
    }
  }


  static bool doLoad()
  {
    if (SaveFileSystem.System == null)
    {
      Debug.LogError("no file system : don't call load routines");
      return false;
    }

    int streamSave = 0;

    string selFile = getUserFileName();

    if (streamSave == 0)
    {
      // Returns true only when a dispatcher was loaded and assigned.
      var ts = SaveMgr.tryLoad(selFile, ext: ".save");
      if (ts != null)
      {
        SaveMgr.assignSave(ts);
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// debug.menu.loadPrefab
  /// </summary>
  public static void doReplace(string streamaFileExt)
  {
    // The source is a preset under StreamingAssets/saves_flow and the target is save.save in
    // storage, matching DefaultFilePath. Separators are normalized per platform.
    string sourceFilepath = Path.Combine(PathPresets, streamaFileExt);
    string targetFilepath = SaveFileSystem.System.GetStoragePath() + "save.save";
    if (TiniesStatics.IsLinux)
    {
      sourceFilepath = sourceFilepath.Replace(@"\", @"/");
      targetFilepath = targetFilepath.Replace(@"\", @"/");
    }
    if (TiniesStatics.IsWindows)
    {
      sourceFilepath = sourceFilepath.Replace(@"/", @"\");
      targetFilepath = targetFilepath.Replace(@"/", @"\");
    }
    string targetDir = Path.GetDirectoryName(targetFilepath);
    // The folder is created before the existence checks, so it can exist even when no copy
    // happens.
    if (!Directory.Exists(targetDir))
    {
      Directory.CreateDirectory(targetDir);
    }

    if (!File.Exists(sourceFilepath))
    {
      Debug.LogWarning("can't find file @ " + sourceFilepath);
      return;
    }
    // An existing target is required; a missing save.save is not created from the preset.
    if (!File.Exists(targetFilepath))
    {
      Debug.LogWarning("can't find file @ " + targetFilepath);
      return;
    }

    // Copy failures are logged rather than thrown, so doReload still goes on to load.
    try
    {
      // overwrites the target anyway
      File.Copy(sourceFilepath, targetFilepath, true);
    }
    catch (Exception xp)
    {
      Debug.LogError("failed to File.Copy");
      Debug.LogError(xp);
      Debug.LogError("source? " + sourceFilepath);
      Debug.LogError("target? " + targetFilepath);
    }
  }

  public static void doReload(string pathFile)
  {
    Debug.LogWarning("save.doReload : " + pathFile);
    doReplace(pathFile); // erase current save with the selection
    if (doLoad())
    {
      // The home menu is told only when the load succeeded.
      ScreenHomeMenu home = TiniesOverlay.get<ScreenHomeMenu>();
      if (home != null)
      {
        home?.reloadedSave();
      }
    }
  }

  public static TiniesSaveDispatcher tryLoad(string fileName, string ext = null)
  {
    var ts = SaveFileSystem.System.DoLoad(fileName, ext);
    if (ts==null)
    {
      Debug.LogWarning("save failed to load ? @" + fileName);
      return null;
    }
    // The cast uses "as", so a loaded object of another type returns null without a warning.
    return ts as TiniesSaveDispatcher;
  }

  /// <summary>
  /// used for task file selection (editor & linux)
  /// </summary>
  public static string getDirectoryFirstFileName()
  {
    // Keeps the extension, so a path ending in "\saves\slot1.save" gives "slot1.save"; returns
    // null when there are no files.
    string rv = getDirectoryFirstFilePath();
    if (string.IsNullOrEmpty(rv)) return null;

    rv = rv.Replace("\\", "/");
    rv = rv.Substring(rv.LastIndexOf("/") + 1);
    return rv;
  }

  static string getDirectoryFirstFilePath()
  {

    var files = getSaveFiles();
    if (files.Length == 0)
    {
      return string.Empty;
    }
    // Directory.GetFiles does not guarantee an order, so the first file can vary between systems.
    return files[0];
  }

  public static string[] getSaveFiles()
  {
    var path = SaveFileSystem.System.GetStoragePath();
    if (string.IsNullOrEmpty(path))
    {
      Debug.LogWarning("/! can't get saves : empty save path");
      return new string[0];
    }

    // Creates the storage folder on every platform except Switch before listing.
    if (!TiniesStatics.IsSwitchPlatform &&
      !Directory.Exists(path))
    {
      Directory.CreateDirectory(path);
    }
    return Directory.GetFiles(path, "*.save");
  }

  public static bool deleteSave(string fileNameExt)
  {
    // Returns false in every case, because File.Delete does not report whether a file was removed.
    File.Delete(Path.Combine(SaveFileSystem.System.GetStoragePath(), fileNameExt));
    return false;
  }

  public static string PathPresets => Path.Combine(Application.streamingAssetsPath, presetFolder).Replace("\\", "/");
  public static string PathCustoms => Path.Combine(SaveFileSystem.System.GetStoragePath(), customFolder).Replace("\\", "/");
  public static string[] getStreamaSavesPresets()
  {
    // Returns null rather than an empty array when the preset folder is missing.
    var folder = PathPresets;
    if (!Directory.Exists(folder))
    {
      Debug.LogWarning(" ? missing folder : " + folder);
      return null;
    }
    return Directory.GetFiles(folder, "*.save");
  }

  /// <summary>
  /// An empty default makes getUserFileName fall back to "save".
  /// </summary>
  public static string getSelectedSaveUid() => MgrUserSettings.getString("file_selection", string.Empty);
  public static void setSelectedSave(string fileName) => MgrUserSettings.setString("file_selection", fileName);

  public const string presetFolder = "saves_flow";
  public const string customFolder = "saves_customs";
}
