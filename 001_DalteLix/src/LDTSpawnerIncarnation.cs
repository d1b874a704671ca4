/// <summary>
/// Incarnation spawner prefixed "inca_" and always reported unlocked. It spawns roadsterIncarnation
/// and matches uids against its GameObject name rather than spwUid.
/// </summary>
public class LDTSpawnerIncarnation : LDTSpawner
{
    public static string incarnartion_prefix = "inca_";
    protected override string namePrefix() {
		return incarnartion_prefix;
	}

    public bool IsUnlock
    {
        get {
			return true;
		}
    }

	protected override void preSpawn() {
		base.preSpawn();
		recycleSpawned();
	}
	protected override string[] overrideSpawnIds() {
		return StaticSignatures.roadsterIncarnation;
	}


	protected override bool solveMatching(string uid) {
		return (uid == name);
	}
}
