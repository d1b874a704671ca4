/*
 * Lets members of a CinemachineTargetGroup fade in and out by animating their weight frame by
 * frame instead of changing it at once. AddMember inserts the target at weight 0 and then animates
 * it up to the requested weight. RemoveMember animates the weight down to 0 and removes the member
 * only if that animation finished without being cancelled. Each target has at most one running
 * animation: starting a new one cancels and disposes the previous CancellationTokenSource stored
 * for that target. SwitchMainMember skips animation and swaps a fixed-weight member directly.
 * build must run first because it creates the token dictionary.
 */
using System.Threading;
using Cinemachine;
using Cysharp.Threading.Tasks;
using UnityEngine;

[RequireComponent(typeof(CinemachineTargetGroup))]
public class CinemachineTargetGroupProxy : TiniesObject
{
    CinemachineTargetGroup group;

    Transform currentMainMember;

    /// <summary>
    /// One token source per animating target; an entry exists only while that target's animation is
    /// running.
    /// </summary>
    System.Collections.Generic.Dictionary<Transform, CancellationTokenSource> cancellationTokens;

    protected override void build()
    {
        base.build();
        this.group = GetComponent<CinemachineTargetGroup>();
        cancellationTokens = new System.Collections.Generic.Dictionary<Transform, CancellationTokenSource>();
    }

    public void SwitchMainMember(Transform mainMember)
    {
        if (currentMainMember != null)
            group.RemoveMember(currentMainMember);
        
        // The main member appears at weight 2 with radius 0 straight away, with no fade.
        group.AddMember(mainMember, 2f, 0f);
        currentMainMember = mainMember;
    }

    public async UniTask AddMember(Transform target, float weight, float transitionDuration)
    {
        AddCinemachineGroupMember(target);

        // Speed is weight per second and is computed from the requested weight, not from the
        // current one: weight 1 over 0.5 s gives 2 per second.
        float animationSpeed = ComputeAnimationSpeed(weight, transitionDuration);
        await SetupAndAnimate(target, weight, animationSpeed)
                .SuppressCancellationThrow();
    }

    private void AddCinemachineGroupMember(Transform target)
    {
        if (!AlreadyMember(target))
        {
            group.AddMember(target, 0, 0);
        }
    }

    public async UniTask RemoveMember(Transform target, float transitionDuration)
    {
        if (!AlreadyMember(target)) return;

        float currentWeight = group.m_Targets[group.FindMember(target)].weight;
        float animationSpeed = ComputeAnimationSpeed(currentWeight, transitionDuration);

        // SuppressCancellationThrow yields true when cancelled, so the member is removed only
        // after a completed fade. A fade cancelled by a later AddMember for the same target leaves
        // it in the group.
        if (!(await SetupAndAnimate(target, 0, animationSpeed)
                .SuppressCancellationThrow()))
        {
            group.RemoveMember(target);
        }
    }

    private bool AlreadyMember(Transform target) =>
        group.FindMember(target) != -1;

    /// <summary>
    /// The 0.01 floor keeps a zero duration from dividing by zero: weight 1 with duration 0 gives
    /// 100 per second, so the fade usually ends after one frame.
    /// </summary>
    private float ComputeAnimationSpeed(float weightDelta, float duration)
        => weightDelta / Mathf.Max(0.01f, duration);

    private async UniTask SetupAndAnimate(Transform target, float weight, float speed)
    {

        // Must run before GenerateCancellationTokenFor, whose Dictionary.Add would throw if the
        // target still had an entry.
        CancelOngoingAnimationOf(target);

        var token = GenerateCancellationTokenFor(target);
        await AnimateWeightOf(target, weight, speed, token);

        // Reached only on normal completion; a cancelled await throws past this line, and the
        // cancelling call has already removed and disposed that source.
        ClearCancellationTokenOf(target);
    }

    private void CancelOngoingAnimationOf(Transform target)
    {
        if (!cancellationTokens.ContainsKey(target)) return;

        cancellationTokens.Remove(target, out var cancellationToken);

        cancellationToken.Cancel();
        cancellationToken.Dispose();
    }

    private CancellationToken GenerateCancellationTokenFor(Transform target)
    {
        var source = new CancellationTokenSource();
        cancellationTokens.Add(target, source);

        return source.Token;
    }

    private void ClearCancellationTokenOf(Transform target)
    {
        // TryGetValue leaves the variable null when no entry exists, which the null-conditional
        // Dispose tolerates.
        cancellationTokens.TryGetValue(target, out var cancellationToken);
        // Clean up current token
        cancellationTokens.Remove(target);
        cancellationToken?.Dispose();
    }

    private async UniTask AnimateWeightOf(Transform target, float targetWeight, float speed, CancellationToken token)
    {
        float weight = group.m_Targets[group.FindMember(target)].weight;
        // Exact comparison ends the loop because MoveTowards returns the target value itself once
        // it is within one step. The frame wait comes first, so every change takes at least one
        // frame.
        while (weight != targetWeight)
        {
            await UniTask.NextFrame(token);
            weight = Mathf.MoveTowards(weight, targetWeight, speed * Time.deltaTime);
            UpdateWeightOf(target, weight);
        }
    }

    private void UpdateWeightOf(Transform target, float weight)
    {
        int index = group.FindMember(target);
        // The member may have left the group during the fade, for example through
        // SwitchMainMember; its weight is then no longer written.
        if (index == -1) return;

        // The m_Targets entries are structs, so the copy is changed and written back to the array.
        var member = group.m_Targets[index];
        member.weight = weight;

        group.m_Targets[index] = member;
    }
}
