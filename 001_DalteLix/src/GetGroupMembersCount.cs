/*
 * Stores Count() of the selected brain's KappaCircusProxy capacity. It falls back to 1 when the
 * brain or the capacity is null.
 */
using System.Linq;
using HutongGames.PlayMaker;

public class GetGroupMembersCount : FsmStateAction {
    public BrainSelector groupedBrain;
    
    [UIHint(UIHint.Variable)]
    public FsmInt count;
    public override void OnEnter() {
        count.Value = groupedBrain.Get()?.GetConcreteCapacityOfType<KappaCircusProxy>()?.Count() ?? 1;
        Finish();
    }
}
