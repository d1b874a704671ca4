/*
 * Keeps each follower aimed at the leader's transform and makes the followers' sprint follow the
 * leader's controller state. A ground-sprint state turns sprint on, a midair-sprint state leaves
 * it as it was, and any other state turns it off. A ladder state hands the circus to
 * OneAfterTheOtherFormation. Leaving the formation, or losing a follower, turns that sprint off.
 */
using System;

public class AllBehindTheLeaderFormation : FollowFormation
{
    protected override void Configure(CircusMember follower, MastaEnhancedFollowTargetAI state)
    {
        state.target = circus.GetLeader().transform;
    }

    public override void OnExit()
    {
        base.OnExit();

        foreach (var follower in circus.followers)
        {
            SetSprintActiveFor(follower, false);
        }
    }

    public override void OnMemberRemoved(CircusMember member, bool wasLeader)
    {
        base.OnMemberRemoved(member, wasLeader);

        // Only followers ever get sprint set here, so only a removed follower needs resetting.
        if (!wasLeader)
        {
            SetSprintActiveFor(member, false);
        }
    }

    protected override void OnLeaderControllerStateSwitchedTo(Type newType)
    {
        base.OnLeaderControllerStateSwitchedTo(newType);

        if (newType == typeof(MastaOnLadderInput))
        {
            circus.SetFormation<OneAfterTheOtherFormation>();
        }
        else if (newType == typeof(MastaOnGroundSprintInput))
        {
            foreach (var follower in circus.followers)
            {
                SetSprintActiveFor(follower, true);
            }
        }

        // Midair sprint is spared so followers keep sprinting through a jump: ground sprint then
        // midair sprint keeps sprint on, while midair sprint then ground input turns it off.
        if (newType != typeof(MastaOnMidairSprintInput) && newType != typeof(MastaOnGroundSprintInput))
        {
            foreach (var follower in circus.followers)
            {
                SetSprintActiveFor(follower, false);
            }
        }
    }

    private void SetSprintActiveFor(CircusMember member, bool value) => member.brain.GetConcreteCapacityOfType<KappaToMove>().SetSprintActive(value);
}
