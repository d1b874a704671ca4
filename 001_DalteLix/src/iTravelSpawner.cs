
/// <summary>
/// Very simple interface to provide NavSpawnData to allow Director to fetch "gate Uname" (to force executeSpawn).
/// A concrete need is the directorInstance since Navigate action is executed many in many cases.
/// This can't be a script reference, MasterTravel connection must be strong
/// </summary>
public interface iTravelSpawner
{
    /// <summary>
    /// Gives the director the NavSpawnData, including the gate name, so it can force executeSpawn.
    /// </summary>
    NavSpawnData getSpawnData();
}
