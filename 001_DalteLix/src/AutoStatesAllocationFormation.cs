/// <summary>
/// Base for composite formations that give each member a controller state by role: the leader
/// through AllocateLeaderStateTo, every other member through AllocateFollowerStateTo. All members
/// are reallocated on entry (before the base subscribes to the leader and enters sub-formations),
/// after a leader switch and after the leader is removed. An added member gets only its own state,
/// and other removals reallocate only when ForceStatesAllocationAfterMemberRemoval returns true.
/// Unless AutoHandleSortingOrder returns false, the leader is drawn at sorting order 5 and a
/// follower at minus its member index, e.g. the third member gets -2.
/// </summary>
public abstract class AutoStatesAllocationFormation : FormationComposite
{
    protected abstract void AllocateLeaderStateTo(CircusMember leader);
    protected abstract void AllocateFollowerStateTo(CircusMember follower);

    public override void OnEnter()
    {
        AllocateStates();
        base.OnEnter();
    }

    public override void OnLeaderSwitched(CircusMember previousLeader, CircusMember newLeader)
    {
        base.OnLeaderSwitched(previousLeader, newLeader);
        AllocateStates();
    }

    public override void OnMemberAdded(CircusMember member)
    {
        base.OnMemberAdded(member);
        AllocateStateTo(member);
    }

    public override void OnMemberRemoved(CircusMember member, bool wasLeader)
    {
        base.OnMemberRemoved(member, wasLeader);

        if (wasLeader || ForceStatesAllocationAfterMemberRemoval())
        {
            AllocateStates();
        }
    }

    protected virtual bool ForceStatesAllocationAfterMemberRemoval()
    {
        return false;
    }

    private void AllocateStates()
    {
        foreach (var member in circus.members)
        {
            AllocateStateTo(member);
        }
    }

    private void AllocateStateTo(CircusMember member)
    {
        if (circus.LeaderIs(member))
        {
            AllocateLeaderState(member);
            return;
        }

        AllocateFollowerState(member);
    }

    private void AllocateLeaderState(CircusMember leader)
    {
        if (AutoHandleSortingOrder())
        {
            leader.brain.Appearance.SetSortingOrder(5);
        }
        AllocateLeaderStateTo(leader);
    }
    private void AllocateFollowerState(CircusMember follower)
    {
        if (AutoHandleSortingOrder())
        {
            follower.brain.Appearance.SetSortingOrder(-circus.members.IndexOf(follower));
        }
        AllocateFollowerStateTo(follower);
    }
    protected virtual bool AutoHandleSortingOrder()
    {
        return true;
    }
}
