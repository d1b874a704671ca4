/*
 * Holds an ordered member list whose first entry is the leader, along with a color and the active
 * formation. Adding, removing and promoting members change the list first and then notify the
 * formation. Per-frame and fixed updates are forwarded to the formation. Formations are cached by
 * type. Switching exits the old formation, binds the new one to this circus and enters it.
 * Recycling clears the members and color and drops the formation.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using DalteLix.Factory;
using UnityEngine;

public class Circus : IProduct
{
    #region FEATURES

    #region data

    private List<CircusMember> _members;
    /// <summary>
    /// A live read-only view over _members, so swaps made by Promote show through it.
    /// </summary>
    public ReadOnlyCollection<CircusMember> members { get; private set; }
    /// <summary>
    /// Everyone but the leader at index 0; this is empty with one or no members.
    /// </summary>
    public IEnumerable<CircusMember> followers => members.Skip(1);
    public bool HasMembers => members.Count > 0;

    #endregion

    public Circus() : this(new Color()) { }
    public Circus(Color color) 
    {
        this.color = color;
        _members = new List<CircusMember>();
        members = new ReadOnlyCollection<CircusMember>(_members);
        cachedFormations = new Dictionary<Type, Formation>();
    }

    #endregion

    void IProduct.Initialize()
    {
        
    }

    void IProduct.Recycle()
    {
        _members.Clear();
        SetColor(new Color());
        SetFormation((Formation)null);
    }

    #region COLOR FEATURES
    private Color color;
    
    public void SetColor(Color color) { this.color = color; }
    public Color GetColor() { return color; }
    #endregion

    #region FORMATIONS
    private Dictionary<Type, Formation> cachedFormations;
    private Formation formation;

    public bool IsInFormation<T>() where T : Formation => formation is T;

    public void SetFormation<T>() where T : Formation, new() => SetFormation(GetFormationOfType<T>());

    public void SetFormation(Formation formation)
    {
        // Only a change of type counts: setting the type already active is ignored, while null on
        // either side is never treated as the same.
        if (AreSameFormations(this.formation, formation)) { return; }
        this.formation?.OnExit();
        this.formation = formation;
        // The circus is bound before OnEnter because formations read the leader through it on
        // entry.
        this.formation?.SetCircus(this);
        this.formation?.OnEnter();
    }

    /// <summary>
    /// Each type is built once per circus, so leaving a formation and setting its type again reuses
    /// the same object and any state it kept.
    /// </summary>
    public T GetFormationOfType<T>() where T : Formation, new()
    {
        if (cachedFormations.ContainsKey(typeof(T)))
        {
            return (T)cachedFormations[typeof(T)];
        }
        T instance = new T();
        cachedFormations.Add(typeof(T), instance);
        return instance;
    }

    /// <summary>
    /// Requires a formation to be set.
    /// </summary>
    public Type GetFormationType() => formation.GetType();

    bool AreSameFormations(Formation a, Formation b) => a != null && b != null && a.GetType() == b.GetType();
    #endregion

    #region MEMBERS MANAGEMENT
    public void Promote(CircusMember newLeader)
    {
        if (!_members.Contains(newLeader)) { return; }
        if (GetLeader() == newLeader) { /*Already leader*/ return; }
        CircusMember previousLeader = GetLeader();

        // Only the two members trade places: promoting C in [A,B,C] gives [C,B,A], not [C,A,B].
        SwitchBetween(previousLeader, newLeader);

        // The formation is told after the swap, so GetLeader already returns the new leader.
        formation?.OnLeaderSwitched(previousLeader, newLeader);
    }

    void SwitchBetween(CircusMember a, CircusMember b)
    {
        int aIndex = _members.IndexOf(a);
        int bIndex = _members.IndexOf(b);
        CircusMember tmp = _members[aIndex];
        _members[aIndex] = _members[bIndex];
        _members[bIndex] = tmp;
    }

    /// <summary>
    /// Requires a leader; the leader always comes first, since its distance is 0 and OrderBy keeps
    /// the original order for ties.
    /// </summary>
    public CircusMember[] GetMembersSortedByDistanceFromLeader()
    {
        return members.Select(item => (dfl: DistanceFromLeader(item), item))
                     .OrderBy(x => x.dfl).Select(x => x.item).ToArray();
    }

    private float DistanceFromLeader(CircusMember member) => Vector2.Distance(GetLeader().transform.position, member.transform.position);

    public CircusMember GetLeader() => _members.Count > 0 ? _members[0] : null;

    public bool LeaderIs(CircusMember member) => _members.Count > 0 && _members[0] == member;

    public void Add(CircusMember member)
    {
        if (_members.Contains(member)) { return; }
        _members.Add(member);
        formation?.OnMemberAdded(member);
    }

    public void Remove(CircusMember member)
    {
        if (!_members.Contains(member)) { return; }

        // Leadership is read before removal; afterwards the next member, if any, sits at index 0
        // as leader.
        bool wasLeader = LeaderIs(member);
        _members.Remove(member);
        formation?.OnMemberRemoved(member, wasLeader);
    }

    public bool Contains(CircusMember member) => _members.Contains(member);
    public CircusMember GetTheOneInFrontOf(CircusMember member)
    {
        // The leader and non-members get themselves back; any other member gets the one just
        // ahead, e.g. B in [A,B,C] gives A.
        if (LeaderIs(member) || !Contains(member)) { return member; }
        int index = _members.IndexOf(member);
        return _members[index - 1];
    }


    #endregion

    public void UpdateCircus(float dt) => formation?.UpdateFormation(dt);
    public void FixedUpdateCircus() => formation?.FixedUpdateFormation();

}
