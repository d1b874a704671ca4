using fwp.industries.facebook;
using fwp.save;

/// <summary>
/// Definition of yourself when you cannot be factorized.
/// Most of the time MOnoBehavior
/// Must match an iSaveSerializer.serialize transaction and return an ISaveBlob
/// If you want apply a refresh, the updated iSaveBlob must receive "resetData" for post-processObjectClone
/// </summary>
public interface iTiniesSavable : iSaveSerializer, iTiniesFacebook
{

    /// <summary>
    /// Returns a new blob. Refreshing an existing blob goes through resetData on that blob.
    /// </summary>
    iTinyBlob createBlob();
}
