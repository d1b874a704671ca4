/*
 * Gathers followers around the leader, with position swapping and unique-leader sub-formations.
 * The leader gets no state, and each follower snaps toward a slot from the leader's ball positions
 * capacity. The circus drops back to DefaultFormation when the leader enters a ground, ladder,
 * ground umbrella or fluid surface state, or when it is off a rope within 2 units of ground. It
 * moves to RopeFormation when the leader's umbrella is in a fan air flow.
 */
using System;
using UnityEngine;

public class BallFormation : AutoStatesAllocationFormation
{
    public BallFormation()
    {
        AddSubFormation(new LeaderPositionSwappingFormation());
        AddSubFormation(new UniqueLeaderFormation());
    }

    protected override void AllocateLeaderStateTo(CircusMember leader) { }

    protected override void AllocateFollowerStateTo(CircusMember follower)
    {
        var state = follower.controller.GetStateOfType<MastaTransitToSnapAI>();
        // Falls back to the leader's own transform when GetTargetFor yields null, as it does when
        // the leader lacks the positions capacity.
        state.target = GetTargetFor(follower) ?? circus.GetLeader().transform;
        follower.controller.SetState(state);
    }

    private Transform GetTargetFor(CircusMember follower)
    {
        // The slot index is the follower's member index, which starts at 1 because the leader
        // holds index 0.
        return circus.GetLeader().brain.GetConcreteCapacityOfType<KappaBallFormationPositionsInfo>()?.GetTransformAt(circus.members.IndexOf(follower));
    }

    protected override void OnLeaderControllerStateSwitchedTo(Type newType)
    {
        base.OnLeaderControllerStateSwitchedTo(newType);

        if (
            newType == typeof(MastaOnGroundInput)
            || newType == typeof(MastaOnLadderInput)
            || newType == typeof(MastaOnGroundUmbrellaInput)
            || newType == typeof(MastaOnFluidSurfaceInput)
            )
        {
            circus.SetFormation<DefaultFormation>();
        }
    }

    public override void FixedUpdateFormation()
    {
        base.FixedUpdateFormation();

        // This runs every fixed step; a leader on a rope skips the ground test and goes straight
        // to the air flow check.
        if (
            false == circus.GetLeader().controller.IsAtState<MastaOnRopeInput>()
            && IsCloseToGround(circus.GetLeader().brain)
            )
        {
            circus.SetFormation<DefaultFormation>();
        }
        else if (UsesAirFlowV2(circus.GetLeader().brain))
        {
            circus.SetFormation<RopeFormation>();
        }
    }

    private bool IsCloseToGround(BrainBase brain) => brain.GetConcreteCapacityOfType<KappaCollisionInfo>().IsThereGroundAt(2f);
    
    /// <summary>
    /// A leader without the umbrella capacity counts as not in an air flow.
    /// </summary>
    private bool UsesAirFlowV2(BrainBase brain) => brain.GetConcreteCapacityOfType<KappaToUseUmbrella2>()?.IsInAirFlowOfType(KappaToBlow.MethodType.Fan) ?? false;
}
