/*
 * Recruits other characters into this brain's group. Every entry point ends in Add. Recruit passes
 * an explicit list. The radius-based methods instead gather recruitable circus proxies within
 * nearRadius, maxRadius or a given radius, sorted by distance. Add triggers the range feedback,
 * plays call animations and sounds, and dispatches RECRUIT unless silent, then absorbs each new
 * member into the circus. It also answers leader and count queries, shows the recruitment circle,
 * and disbands or leaves the group with matching events.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using FMODUnity;
using UnityEngine;

public class KappaToRecruit : KappaAction
{
    private KappaCircusProxy circus;
    private KappaEmitterBridge emitter;

    private DataFormations parameters;
    private RecruitmentRangeFeedback rangeFeedback;
    private RecruitmentCircleFeedback circleFeedback;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        circus = brain.GetConcreteCapacityOfType<KappaCircusProxy>();
        emitter = brain.GetConcreteCapacityOfType<KappaEmitterBridge>();
        parameters = brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataFormations>();
        rangeFeedback = brain.GetConcreteCapacityOfType<KappaFeedbacksProxy>().GetFeedbackOfType<RecruitmentRangeFeedback>();
        circleFeedback = brain.GetConcreteCapacityOfType<KappaFeedbacksProxy>().GetFeedbackOfType<RecruitmentCircleFeedback>();
    }

    public bool IsLeader()
    {
        // Init sets circus; queries made before it log an error and return false or 0 instead of
        // throwing.
        if (circus == null)
        {
            Debug.LogError("no circus, not init ? called too early for this brain", this);
            return false;
        }

        return circus.IsLeader();
    }

    public int RecruitCount()
    {
        if (circus == null)
        {
            Debug.LogError("no circus, not init ? called too early for this brain", this);
            return 0;
        }

        return circus.Count();
    }

    public bool IsWithinRange(BrainBase candidate)
    {
        // The range check is inclusive: a candidate exactly maxRadius away is within range.
        return Vector2.Distance(candidate.transform.position, brain.transform.position) <= parameters.maxRadius;
    }

    public bool HasAlreadyBeenRecruited(BrainBase candidate)
    {
        // A candidate without a circus proxy gives a null member, which counts as not recruited.
        CircusMember member = candidate.GetConcreteCapacityOfType<KappaCircusProxy>()?.member;
        return HasAlreadyBeenRecruited(member);
    }

    public void ShowRecruitmentCircle()
    {
        circleFeedback?.SetSize(parameters.maxRadius);
        circleFeedback?.On();
    }

    public void HideRecruitmentCircle()
    {
        circleFeedback?.Off();
    }

    public void Recruit(IReadOnlyCollection<BrainBase> newMembers, bool silently = false)
    {
        // A null or empty list returns before any feedback, unlike AddThoseWithin, which still
        // triggers it when it finds nobody.
        if (newMembers == null || newMembers.Count == 0)
        {
            return;
        }

        rangeFeedback?.SetRange(parameters.maxRadius);
        // No range, recruitability or membership filtering happens here; each brain's circus proxy
        // is passed on as it is.
        Add(newMembers.Select(m => m.GetConcreteCapacityOfType<KappaCircusProxy>()).ToArray(), silently);
    }

    public void RecruitNearOnes(int limit = 0)
    {
        RecruitNearOnesAtPosition(brain.transform.position, limit);
    }

    public void RecruitNearOnesAtPosition(Vector2 position, int limit = 0)
    {
        AddThoseWithin(position, parameters.nearRadius, limit, silently: false);
    }

    public void RecruitAll()
    {
        AddThoseWithin(brain.transform.position, parameters.maxRadius, 0, silently: false);
    }

    public void RecruitWithin(float radius, bool silently = false)
    {
        AddThoseWithin(brain.transform.position, radius, 0, silently);
    }

    private void AddThoseWithin(Vector2 center, float radius, int limit, bool silently)
    {
        KappaCircusProxy[] newMembers = FindThoseWithinOrderedByDistance(center, radius, limit);
        rangeFeedback?.SetRange(radius);
        Add(newMembers, silently);
    }

    private KappaCircusProxy[] FindThoseWithinOrderedByDistance(Vector2 center, float radius, int limit)
    {
        // A limit of 0 means no limit; a negative limit makes Take return nothing.
        if (limit == 0)
        {
            limit = int.MaxValue;
        }

        // Excludes this brain's own proxy, anyone not recruitable and existing members, and keeps
        // those within the radius, inclusive. Sorting first means a limit keeps the closest: with
        // limit 2 and candidates at 1, 3 and 2, those at 1 and 2 are taken.
        return TinyFacebook.getGroup<KappaCircusProxy>()
                           .Where((candidate) =>
                                      candidate != circus
                                      && candidate.IsRecruitable()
                                      && !HasAlreadyBeenRecruited(candidate.member)
                                      && Vector2.Distance(center, candidate.member.transform.position) <= radius)
                           .OrderBy((candidate) => Vector2.Distance(center, candidate.member.transform.position))
                           .Take(limit)
                           .ToArray();
    }

    private bool HasAlreadyBeenRecruited(CircusMember member)
    {
        // A null member is never counted as already recruited.
        return member != null && circus.Contains(member);
    }

    private void Add(KappaCircusProxy[] newMembers, bool silently)
    {
        // Silent recruitment skips feedback, sounds and the event but still absorbs. When not
        // silent, these fire even if nobody was found.
        if (!silently)
        {
            rangeFeedback?.Trigger();
            // The animation sequence runs in the background, so the members below are absorbed at
            // once, before the animations end.
            PlayAnimationsAndSound(newMembers).Forget();
            dispatcher.Dispatch(GameplayEvents.RECRUIT);
        }

        if (newMembers.Length != 0)
        {
            Absorb(newMembers);
        }
    }

    private async UniTaskVoid PlayAnimationsAndSound(KappaCircusProxy[] newMembers)
    {
        await PlayRecruiterAnimationAndSoundAsync();
        // The recruiter call lasts 200 ms, then members react 100 ms apart, so three members
        // finish about 500 ms after the call.
        await PlayAnimationOf(newMembers);
    }

    private async UniTask PlayRecruiterAnimationAndSoundAsync()
    {
        Appearance?.SetTrigger("override_call");
        emitter?.playLocalSfx("group");
        await UniTask.Delay(200);
    }

    private async UniTask PlayAnimationOf(KappaCircusProxy[] newMembers)
    {
        foreach(KappaCircusProxy member in newMembers)
        {
            member.brain.Appearance.SetTrigger("called");
            emitter?.playLocalSfx("group");
            await UniTask.Delay(100);
        }
    }

    private void Absorb(KappaCircusProxy[] members)
    {
        foreach (KappaCircusProxy newMember in members)
        {
            circus.Absorb(newMember);
        }
    }

    public void Disband()
    {
        circus.Disband();
        dispatcher.Dispatch(GameplayEvents.DISBAND);
    }

    public void LeaveGroup()
    {
        emitter?.playLocalSfx("leave_group");
        circus.Quit();
        dispatcher.Dispatch(GameplayEvents.LEAVE_GROUP);
    }
}
