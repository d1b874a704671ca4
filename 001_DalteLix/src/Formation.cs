/*
 * Base for formations. It binds to a circus and keeps one handler subscribed to the current
 * leader's controller state changes. Each change is split into a from-callback and a to-callback
 * for subclasses. The subscription follows leadership through entry, exit, a leader switch, a
 * member added as leader and removal of the leader. The update hooks do nothing here.
 */
using System;

public abstract class Formation
{
    protected Circus circus { get; private set; }
    public virtual void SetCircus(Circus circus)
    {
        // SetCircus must run before OnEnter, which reads the leader from the circus.
        if (circus == null) { throw new Exception("Circus of a formation can't be null"); }
        this.circus = circus;
    }
    public virtual void OnEnter()
    {
        SubscribeToControllerStateChangeEventOf(circus.GetLeader());
    }
    public virtual void OnExit()
    {
        UnsubscribeToControllerStateChangeEventOf(circus.GetLeader());
    }
    public virtual void OnLeaderSwitched(CircusMember previousLeader, CircusMember newLeader)
    {
        UnsubscribeToControllerStateChangeEventOf(previousLeader);
        SubscribeToControllerStateChangeEventOf(newLeader);
    }
    public virtual void OnMemberAdded(CircusMember member)
    {
        // Only a member added to an empty circus is leader and gets subscribed; later additions
        // are followers.
        if (circus.LeaderIs(member))
        {
            SubscribeToControllerStateChangeEventOf(member);
        }
    }
    public virtual void OnMemberRemoved(CircusMember member, bool wasLeader)
    {
        if (wasLeader)
        {
            UnsubscribeToControllerStateChangeEventOf(member);
            // Circus.Remove has already taken the old leader out, so GetLeader returns its
            // successor, or null if the circus is now empty.
            SubscribeToControllerStateChangeEventOf(circus.GetLeader());
        }
    }
    private void SubscribeToControllerStateChangeEventOf(CircusMember leader)
    {
        if (leader != null)
        {
            leader.controller.onStateChanged += OnLeaderControllerStateChanged;
        }
    }
    private void UnsubscribeToControllerStateChangeEventOf(CircusMember member)
    {
        if (member != null)
        {
            member.controller.onStateChanged -= OnLeaderControllerStateChanged;
        }
    }

    private void OnLeaderControllerStateChanged(Type previousStateType, Type newStateType)
    {
        // For each change, the previous type is reported before the new one.
        OnLeaderControllerStateSwitchedFrom(previousStateType);
        OnLeaderControllerStateSwitchedTo(newStateType);
    }

    protected virtual void OnLeaderControllerStateSwitchedFrom(Type previousType)
    {

    }

    protected virtual void OnLeaderControllerStateSwitchedTo(Type newType)
    {

    }

    public virtual void UpdateFormation(float dt) { }
    public virtual void FixedUpdateFormation() { }
}
