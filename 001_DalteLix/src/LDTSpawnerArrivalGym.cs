/// <summary>
/// Spawns a single job: "job/" followed by the sub signature derived from its power.
/// </summary>
public class LDTSpawnerArrivalGym : LDTSpawnerArrival
{
    public GameplayFeaturePower power;


    protected override string[] overrideSpawnIds() {
        return new string[] { "job/" + OisterActivityPower.filterPowerToSub(this.power) };
    }

}
