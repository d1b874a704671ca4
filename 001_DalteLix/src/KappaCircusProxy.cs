/*
 * Tracks which Circus, a colored group of CircusMember entries, this kappa belongs to. Init gives
 * each proxy its own solo circus. Absorb moves this proxy into a fresh circus taken from a static
 * factory, colored with the next free color from the static CircusColors, and then pulls the other
 * proxy in. Every change of membership goes through SetCircus, which leaves the old circus, joins
 * the new one, and lets OnCircusChanged break up a group left with one member or recycle an empty
 * one. Only a circus's leader ticks it each frame. Recruitability combines a flag with a lock
 * counter.
 */
using fwp.industries.facebook;
using System;
using System.Collections.ObjectModel;
using DalteLix.Factory;
using UnityEngine;

public class KappaCircusProxy : KappaProxy, ISelectable, iTiniesFacebook
{
    /// <summary>
    /// Recruitable only while this flag is true and no locks are held, so SetRecruitable and the
    /// Mark calls act independently of each other.
    /// </summary>
    private bool isRecruitable = true;
    /// <summary>
    /// Incremented by MarkAsUnrecruitable, decremented by MarkAsRecruitable with a floor of zero,
    /// and zeroed on dematerialize.
    /// </summary>
    private int recruitableLockCount;

    /// <summary>
    /// Shared by every proxy and created by the first EarlyInit. Group circuses are taken from it
    /// and handed back to it when they empty.
    /// </summary>
    private static ObjectFactory<Circus> circusFactory;
    /// <summary>
    /// Solo circus created in Init with the default color. It is the fallback for ResetCircus and
    /// is excluded from the breakup and recycle checks in OnCircusChanged.
    /// </summary>
    private Circus ownCircus;
    private Circus circus;
    private CircusMember me;

    private GroupColorFeedback groupColorFeedback;

    public CircusMember member => me;

    /// <summary>
    /// Static palette built once from the first initialized brain's formation data; every proxy
    /// shares it.
    /// </summary>
    private static CircusColors _colors;
    public static CircusColors colors => _colors;

    public override void EarlyInit()
    {
        base.EarlyInit();

        if (circusFactory == null)
        {
            circusFactory = new ObjectFactory<Circus>();
        }
    }

    public override void Init(BrainBase brain)
    {
        base.Init(brain);

        var formationData = brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataFormations>();
        if (_colors == null)
        {
            _colors = new CircusColors(formationData.defaultColor, formationData.colors);
        }
        me = new CircusMember(brain, brain.GetConcreteCapacityOfType<KappaController>(), this, brain.transform);
        groupColorFeedback = brain.GetConcreteCapacityOfType<KappaFeedbacksProxy>()?.GetFeedbackOfType<GroupColorFeedback>();

        // ownCircus must exist before ResetCircus runs, because ResetCircus does nothing while
        // ownCircus is null.
        ownCircus = new Circus(colors.GetDefaultColor());
    }

    public override void LateInit()
    {
        base.LateInit();
        // The first placement into the solo circus happens here, after Init has built both member
        // and ownCircus.
        ResetCircus();
    }

    public override void materialize()
    {
        base.materialize();
        TinyFacebook.sub(this);
    }

    public override void dematerialize()
    {
        base.dematerialize();
        // Locks are cleared but the isRecruitable flag is kept across dematerialize.
        ResetRecruitable();
        ResetCircus();
        TinyFacebook.unsub(this);
    }

    public override void OnBrainResetState()
    {
        base.OnBrainResetState();
        ResetCircus();
    }

    public override string stringifyOneLiner()
    {
        var str = base.stringifyOneLiner();

        str += formatFlag(IsRecruitable(), "recruitable");

        return str;
    }

    public override string stringify()
    {
        var str = base.stringify();

        if (!IsRecruitable())
        {
            str += "\n<color=orange>NOT RECRUITABLE</color>";
            str += "\n  (bool) " + isRecruitable;
            str += "\n  (int) LOCK COUNT : " + recruitableLockCount;
        }

        // circus is null until ResetCircus has run, so this assumes LateInit has already happened.
        str += $"\nCURRENT STATE : <b>{circus.GetFormationType()}</b>";

        if (circus.HasMembers)
        {
            var members = circus.members;
            str += "\nmembers x" + members.Count;

            foreach (var member in members)
            {
                str += "\n  " + member.brain.stringifyOneLiner();
            }
        }

        return str;
    }

    private void ResetRecruitable()
    {
        recruitableLockCount = 0;
    }

    public void SetRecruitable(bool recruitable)
    {
        isRecruitable = recruitable;
    }

    public bool IsRecruitable()
    {
        return isRecruitable && !(recruitableLockCount > 0);
    }

    public void MarkAsUnrecruitable()
    {
        recruitableLockCount++;
    }

    public void MarkAsRecruitable()
    {
        // The count cannot go negative, e.g. a count of 0 becomes -1 and is clamped back to 0, so
        // extra release calls are harmless.
        recruitableLockCount = Mathf.Max(--recruitableLockCount, 0);
    }

    public void Absorb(KappaCircusProxy proxy)
    {
        if (proxy == this) return;

        // A kappa still in its solo circus first moves into a new shared circus, so the absorbed
        // proxy joins a group with its own color rather than this kappa's private circus.
        if (circus == ownCircus)
        {
            var newCircus = CreateNewCircus();
            SetCircus(newCircus);
            circus.SetFormation<DefaultFormation>();
        }

        // Passing null still moves this kappa into a shared circus but recruits no one.
        proxy?.SetCircus(circus);
    }

    private Circus CreateNewCircus()
    {
        var newCircus = circusFactory.GetProduct();
        newCircus.SetColor(colors.ConsumeNextAvailableColor());
        return newCircus;
    }

    public void Disband()
    {
        var group = circus;
        // Walks backwards because each ResetCircus removes a member. Example with three members:
        // resetting index 2 leaves two. Resetting index 1 leaves one, which the follow-up Quit in
        // OnCircusChanged also removes. Index 0 is then past the count and skipped by the next
        // check.
        for (int i = group.members.Count - 1; i >= 0; i--)
        {
            if (i >= group.members.Count) continue;
            group.members[i].circusProxy.ResetCircus();
        }
    }

    public void Quit()
    {
        ResetCircus();
    }

    private void ResetCircus()
    {
        // Before Init has created ownCircus there is nowhere to return to, so the call is ignored.
        if (ownCircus == null) { return; }

        SetCircus(ownCircus);
        circus.SetFormation<DefaultFormation>();
    }

    private void SetCircus(Circus circus)
    {
        if (circus == null) throw new ArgumentNullException(nameof(circus));
        // Re-assigning the current circus does nothing, so OnCircusChanged never sees the same
        // circus twice.
        if (circus == this.circus) return;

        var prevCircus = this.circus;
        // The member leaves the old circus before joining the new one, so the member counts
        // checked in OnCircusChanged already exclude it.
        this.circus?.Remove(me);
        this.circus = circus;
        this.circus.Add(me);
        OnCircusChanged(prevCircus, circus);
    }

    private void OnCircusChanged(Circus previousCircus, Circus newCircus)
    {
        // A shared group left with a single member is broken up by sending that member back to its
        // solo circus. Its own SetCircus then finds the group empty and takes the else branch,
        // which releases the color and recycles the circus.
        if (previousCircus != ownCircus && HasOnlyOneMember(previousCircus))
        {
            previousCircus.members[0].circusProxy.Quit();
        }
        else if (previousCircus != ownCircus && IsEmpty(previousCircus))
        {
            colors.Release(previousCircus.GetColor());
            circusFactory.Recycle(previousCircus);
        }

        // The group color feedback is optional and updates whenever membership changes, including
        // the return to the default-colored solo circus.
        groupColorFeedback?.SetColor(newCircus.GetColor());
    }

    private bool IsEmpty(Circus circus) => circus != null && circus.members.Count == 0;
    private bool HasOnlyOneMember(Circus circus) => circus != null && circus.members.Count == 1;

    public void SetFormation<T>() where T : Formation, new() => circus.SetFormation<T>();
    public void SetFormation(Formation formation) => circus.SetFormation(formation);
    public T GetFormationOfType<T>() where T : Formation, new() => circus.GetFormationOfType<T>();
    public bool IsInFormation<T>() where T : Formation => circus?.IsInFormation<T>() ?? false;
    public Color GetColor() => circus.GetColor();

    public bool IsLeader() => circus?.LeaderIs(me) ?? false;

    public bool Contains(BrainBase memberBrain) => Contains(memberBrain?.GetConcreteCapacityOfType<KappaCircusProxy>()?.member);
    public bool Contains(CircusMember member) => circus.Contains(member);

    /// <summary>
    /// Indices outside 0..Count()-1 return null instead of throwing.
    /// </summary>
    public CircusMember GetMemberAt(int index) => (index <= -1 || index >= Count()) ? null : circus.members[index];
    public int Count() => circus.members.Count;
    public ReadOnlyCollection<CircusMember> GetMembers() => circus.members;

    void ISelectable.onSelected()
    {
        // Selecting a kappa makes it the leader of its current circus.
        circus.Promote(me);
    }

    void ISelectable.onUnselected()
    {
    }

    bool ISelectable.IsSelectable()
    {
        return true;
    }

    public override void updateKappa(float dt)
    {
        base.updateKappa(dt);

        // Only the leader drives the circus, so each group is updated once per frame however many
        // members it has.
        if (circus.LeaderIs(me))
        {
            circus.UpdateCircus(dt);
        }
    }

    public override void updateFixedKappa(float fixedDeltaTime)
    {
        base.updateFixedKappa(fixedDeltaTime);

        if (circus.LeaderIs(me))
        {
            circus.FixedUpdateCircus();
        }
    }
}
