/// <summary>
/// Arrival spawner prefixed "arr_talker_". It always spawns roadsterVillage and looks up its
/// building from the power's building signature.
/// </summary>
public class LDTSpawnerArrivalTalker : LDTSpawnerArrival {
	public GameplayFeaturePower power;
	protected override string namePrefix() {
		return base.namePrefix()+"talker_";
	}
	protected override string[] overrideSpawnIds() {
		return StaticSignatures.roadsterVillage;
	}
	protected override void validateInstance(bool force = false) {
		base.validateInstance(force);
	}

	public OisterBuilding Building
	{
		get { return OisterBuilding.getBuilding(power.ToBuildingSignature()); }
	}
}
