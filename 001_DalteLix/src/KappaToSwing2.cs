/// <summary>
/// Same swing behaviour, but Init also calls UnlockV2 on the grapple.
/// </summary>
public class KappaToSwing2 : KappaToSwing
{
    public override void Init(BrainBase brain) {
        base.Init(brain);
        brain.GetConcreteCapacityOfType<KappaGrappleProxy>().UnlockV2();
    }
}
