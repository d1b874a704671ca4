/*
 * Save dispatcher for the game's .save files, stamped with serial version 15. A warning is logged
 * when IsSerialVersionOlder(15) returns false on construction. Being assigned to a slot re-applies
 * the saved map data, and clearing resets the fog data.
 */
using fwp.save;
using Cysharp.Threading.Tasks;
using UnityEngine;

[System.Serializable]
public class TiniesSaveDispatcher : SaveDispatcher {
    public const uint SAVE_SERIAL_VERSION = 15U;
    public override bool isVerbose() => base.isVerbose() || Terbosity.Save;

    public string stringifyBeeState() => state;

    public TiniesSaveDispatcher(string filename)
        : base(filename, ".save", SAVE_SERIAL_VERSION) {
        if(!IsSerialVersionOlder(SAVE_SERIAL_VERSION)) {
            Debug.LogWarning("/! serial version missmatch");
            Debug.LogWarning("serial.missmatch > file:" + SerialVersion);
            Debug.LogWarning("serial.missmatch > const:" + SAVE_SERIAL_VERSION);
        }
    }

    public override void onAssignedToSlot() {
        base.onAssignedToSlot();
        Object.FindAnyObjectByType<MapSerialization>()?.doApplySave();
    }


    /// <summary>
    /// clear a save (new game)
    /// </summary>
    public override void clear(string infoContext) {
        base.clear(infoContext);

        MapFogSerializor.Instance?.resetData();

        // The version is re-stamped after the base clear so a fresh new game save carries the
        // current serial version.
        SerialVersion = SAVE_SERIAL_VERSION;
    }


    /// <summary>
    /// tinies-specific :
    /// 
    /// forwards the gather of a miome to the core save dispatcher
    /// </summary>
    public async UniTask<bool> gatherMiome(string miomeUid, bool nullSerials = true) {
        // Passes nullSerials through unchanged, defaulting to true.
        return await base.gather(miomeUid, nullSerials);
    }

}
