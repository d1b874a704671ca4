/// <summary>
/// Makes carried objects non-droppable while they are inside this area: only targets with a
/// KappaToBeCarried capacity are accepted, set non-droppable on entry and droppable again on exit.
/// </summary>
public class OisterNonDroppableArea : OisterActor<BrainBase>
{
    protected override bool CanActOn(BrainBase target)
    {
        return target.HasCapacityOfType<KappaToBeCarried>();
    }

    protected override void OnTargetAdded(BrainBase target)
    {
        base.OnTargetAdded(target);
        target.GetConcreteCapacityOfType<KappaToBeCarried>().SetDroppable(false);
    }

    protected override void OnTargetRemoved(BrainBase target)
    {
        base.OnTargetRemoved(target);
        target.GetConcreteCapacityOfType<KappaToBeCarried>().SetDroppable(true);
    }

    protected override void ActOn(BrainBase target)
    {

    }
}
