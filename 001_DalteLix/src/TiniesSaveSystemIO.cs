using fwp.save;
using UnityEngine;

/// <summary>
/// TiniesSaveSystemIO | sets custom folder path to save
/// </summary>
public class TiniesSaveSystemIO : SaveFileSystemIO {

    public const string tinies_local_save_folder = "saves/";

    /// <summary>
    /// Saves go in a "saves/" subfolder of the base storage path.
    /// </summary>
    public override string GetStoragePath() => base.GetStoragePath() + tinies_local_save_folder;
}
