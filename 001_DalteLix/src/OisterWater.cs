/// <summary>
/// A fluid zone that also cleans melasse dirt from brains on entry, and whose ActOn does nothing.
/// </summary>
[System.Obsolete("old way to have water, new way is using zopo PLUIDS")]
public class OisterWater : OisterFluid
{
    protected override void OnTargetAdded(BrainBase brain)
    {
        base.OnTargetAdded(brain);
        brain.GetConcreteCapacityOfType<KappaDirtyMelasse>()?.CleanUp();
    }

    protected override void ActOn(BrainBase brain)
    {
    }
}
