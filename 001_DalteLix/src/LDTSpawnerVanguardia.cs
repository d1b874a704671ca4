/// <summary>
/// Arrival spawner prefixed "avp_". When a vanguardia signature is set, its uid comes from that
/// signature's arrival, and the serialized spwUid is emptied before base validation.
/// </summary>
public class LDTSpawnerVanguardia : LDTSpawnerArrival
{
    public SignatureVanguardia signVanguardia;
    protected override string namePrefix() {
		return "avp_";
    }
    protected override void validateInstance(bool force = false) {
		if (signVanguardia != null && spwUid.Length>0) {
			spwUid = string.Empty;
			setDirty("");
		}
		base.validateInstance(force);
	}

    public override string GetSpawnerUid() {
        if (signVanguardia != null) {
			return signVanguardia.arrival.arrival;

		}
		return base.GetSpawnerUid();
    }
}
