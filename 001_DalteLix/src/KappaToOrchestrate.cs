/*
 * Issues formation orders to the group through the circus proxy. Follow, stack and tight orders
 * each dispatch an event, and the wheel order dispatches none. A stack needs more than one member
 * and enough headroom for all of them.
 */
using UnityEngine;
using Cinemachine;
using DalteLix.Singleton;
using DalteLix.Factory;
using DalteLix.Newton;

public class KappaToOrchestrate : KappaAction
{
    private KappaCollisionInfo collisionInfo;
    private KappaCircusProxy circus;
    
    private DataFormations parameters;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        collisionInfo = brain.GetConcreteCapacityOfType<KappaCollisionInfo>();
        circus = brain.GetConcreteCapacityOfType<KappaCircusProxy>();
        parameters = brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataFormations>();
    }

    public void OrderToFollow()
    {
        circus.SetFormation<DefaultFormation>();
        dispatcher?.Dispatch(GameplayEvents.ENTER_DEFAULT_FORMATION);
    }

    public void OrderToDoTheWheel()
    {
        // The wheel formation needs at least two members; otherwise the call does nothing.
        if(circus.Count() > 1)
        {
            circus.SetFormation<WheelFormation>();
        }
    }
    
    public void OrderToStack()
    {
        if (GroupMembersCount() <= 1)
            return;
        
        if (!HasEnoughSpaceToStack())
            return;

        circus.SetFormation<StackFormation>();
        dispatcher?.Dispatch(GameplayEvents.ENTER_STACK_FORMATION);
    }

    public void OrderToFollowTightly()
    {
        circus.SetFormation<TightFormation>();
        dispatcher?.Dispatch(GameplayEvents.ENTER_TIGHT_FORMATION);
    }

    public int GroupMembersCount()
    {
        return circus.Count();
    }

    private bool HasEnoughSpaceToStack()
    {
        var ceilingDistance = collisionInfo.GetCeilingDistance();
        // With 3 members and requiredHeight 1.5, the ceiling must be more than 4.5 away; exactly
        // 4.5 refuses.
        return circus.Count() * parameters.requiredHeight < ceilingDistance;
    }
}
