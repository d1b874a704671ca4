/*
 * A formation that forwards every binding, lifecycle and update call to its sub-formations after
 * running its own base work. Each sub-formation is bound to the same circus and gets each event in
 * the order it was added. Since each one runs Formation's own entry logic, each sub-formation also
 * keeps its own subscription to the leader's state changes.
 */
using System;
using System.Collections.Generic;

public abstract class FormationComposite : Formation
{
    private List<Formation> subFormations;

    protected FormationComposite() : base()
    {
        subFormations = new List<Formation>();
    }

    protected void AddSubFormation(Formation formation)
    {
        // An instance already added is ignored, so no sub-formation is called twice for one event.
        if (!subFormations.Contains(formation))
        {
            subFormations.Add(formation);
        }
    }

    public override void SetCircus(Circus circus)
    {
        base.SetCircus(circus);
        // Sub-formations must be bound here because their OnEnter reads the leader from the
        // circus.
        foreach (var sub in subFormations)
        {
            sub.SetCircus(circus);
        }
    }

    public override void OnEnter()
    {
        // The composite's own subscription is made before any sub-formation enters, and on exit it
        // is removed before theirs.
        base.OnEnter();

        foreach (var sub in subFormations)
        {
            sub.OnEnter();
        }
    }

    public override void OnExit()
    {
        base.OnExit();

        foreach (var sub in subFormations)
        {
            sub.OnExit();
        }
    }

    public override void OnLeaderSwitched(CircusMember previousLeader, CircusMember newLeader)
    {
        base.OnLeaderSwitched(previousLeader, newLeader);

        foreach (var sub in subFormations)
        {
            sub.OnLeaderSwitched(previousLeader, newLeader);
        }
    }

    public override void OnMemberAdded(CircusMember member)
    {
        base.OnMemberAdded(member);

        foreach (var sub in subFormations)
        {
            sub.OnMemberAdded(member);
        }
    }

    public override void OnMemberRemoved(CircusMember member, bool wasLeader)
    {
        base.OnMemberRemoved(member, wasLeader);

        foreach (var sub in subFormations)
        {
            sub.OnMemberRemoved(member, wasLeader);
        }
    }

    public override void UpdateFormation(float dt)
    {
        base.UpdateFormation(dt);

        foreach (var sub in subFormations)
        {
            sub.UpdateFormation(dt);
        }
    }

    public override void FixedUpdateFormation()
    {
        base.FixedUpdateFormation();

        foreach (var sub in subFormations)
        {
            sub.FixedUpdateFormation();
        }
    }
}
