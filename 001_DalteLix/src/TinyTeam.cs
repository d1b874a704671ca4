/*
 * Singleton list of team critters kept in step with broker messages. A playable-status event adds
 * or removes a critter by its new value, and a dematerialization event removes it. Add and Remove
 * ignore changes that alter nothing, so the added and removed events fire only on real membership
 * changes. The rest offers read-only queries in insertion order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DalteLix.Debug;
using DalteLix.PubSub;
using DalteLix.Singleton;
using UnityEngine;

public class TinyTeam : Singleton<TinyTeam>, IReadOnlyList<BrainCritterTiny>
{
    public event Action<BrainCritterTiny> teamMemberAdded;
    public event Action<BrainCritterTiny> teamMemberRemoved;
    private List<BrainCritterTiny> members;

    public BrainCritterTiny this[int index] => members[index];
    public int Count => members.Count;

    private DalteLix.Debug.Logger logger;

    /// <summary>
    /// Creates a team only while instance is null; each constructor call subscribes to both broker
    /// messages.
    /// </summary>
    public static void Init()
    {
        if (instance == null)
        {
            new TinyTeam();
        }
    }

    public TinyTeam()
    {
        members = new List<BrainCritterTiny>();
        logger = new DalteLix.Debug.Logger("TinyTeam");
        MessageBroker.instance.Subscribe<BrainPlayableStatusUpdateEvent>(OnPlayableStatusUpdateEvent);
        MessageBroker.instance.Subscribe<BrainDematerializationEvent>(OnDematerializationEvent);
    }

    private void Add(BrainCritterTiny member)
    {
        if (members.Contains(member)) return;

        members.Add(member);
        teamMemberAdded?.Invoke(member);
    }

    private void Remove(BrainCritterTiny member)
    {
        if (!members.Contains(member)) return;

        members.Remove(member);
        teamMemberRemoved?.Invoke(member);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return members.GetEnumerator();
    }

    IEnumerator<BrainCritterTiny> IEnumerable<BrainCritterTiny>.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// foreach on a TinyTeam variable uses this struct enumerator directly; the interface versions
    /// return the list's enumerator boxed.
    /// </summary>
    public List<BrainCritterTiny>.Enumerator GetEnumerator()
    {
        return members.GetEnumerator();
    }

    public bool Contains(BrainCritterTiny tiny) => members.Contains(tiny);

    public int GetIndexOf(BrainCritterTiny member)
    {
        // Null throws, and a critter not in the team gives -1.
        if (member == null)
        {
            throw new ArgumentNullException(nameof(member));
        }

        return members.IndexOf(member);
    }


    public BrainCritterTiny GetFirstSelectableMember()
    {
        // First selectable member in insertion order, or null if none.
        return members.Find(member => member.IsSelectable());
    }

    public BrainCritterTiny GetRandomMember()
    {
        if (members.Count == 0) return null;
        // The int overload of Random.Range excludes its upper bound, so any index from 0 to
        // Count-1 can be picked.
        return members[UnityEngine.Random.Range(0, members.Count)];
    }

    public bool AreAllMembersDead()
    {
        // An empty team also counts as all dead.
        return !members.Exists(member => BrainUtility.IsAlive(member));
    }

    public string[] getJobs()
    {
        List<string> ret = new List<string>();
        foreach (var item in members)
        {
            // One identity sub per member in team order; duplicates are kept.
            ret.Add(item.signature.Identity.sub);
        }

        return ret.ToArray();
    }

    #region callbacks
    private void OnPlayableStatusUpdateEvent(in MessagePayload<BrainPlayableStatusUpdateEvent> msg)
    {
        if (msg.data.updatedBrain is BrainCritterTiny tiny)
        {
            if (msg.data.newValue)
            {
                Add(tiny);
            }
            else
            {
                Remove(tiny);
            }
        }
    }

    private void OnDematerializationEvent(in MessagePayload<BrainDematerializationEvent> msg)
    {
        if (msg.data.dematerializedBrain is BrainCritterTiny tiny)
        {
            Remove(tiny);
        }
    }
    #endregion
}
