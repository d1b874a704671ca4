/*
 * Extends the basic follow state with four more substates: speed adaptation, jumping to the
 * target, stepping along a known target path and automatic jumping. The property setters fan one
 * value out to several substates. Setting target here reaches both base movers and all four extra
 * substates.
 */
using System.Collections.Generic;
using UnityEngine;

public class MastaEnhancedFollowTargetAI : MastaFollowTargetAI {
    private readonly AdaptSpeedToDistanceFromTargetAI adaptSpeedToDistanceFromTarget;
    private readonly JumpToTargetAI jumpToTarget;
    private readonly TriggerFollowTargetStepsAI triggerFollowTargetSteps;
    private readonly AutoJumpAI autoJump;

    public override Transform target {
        set {
            base.target = value;
            this.adaptSpeedToDistanceFromTarget.target = value;
            this.jumpToTarget.target = value;
            this.triggerFollowTargetSteps.target = value;
            this.autoJump.target = value;
        }
    }

    public float distanceFromWhichToRun {
        set {
            this.moveHorizontallyToTarget.distanceFromWhichToRun = value;
        }
    }

    public float distanceFromTargetToReach {
        set {
            this.moveHorizontallyToTarget.distanceFromTargetToReach = value;
            // Speed adaptation starts 0.1 beyond the stop distance, so a reach distance of 0.3
            // gives 0.4.
            this.adaptSpeedToDistanceFromTarget.minFactorDistance = value + 0.1f;
        }
    }

    public IReadOnlyList<Vector2> targetKnownPath {
        set {
            triggerFollowTargetSteps.path = value;
        }
    }

    public MastaEnhancedFollowTargetAI() {
        this.adaptSpeedToDistanceFromTarget = new AdaptSpeedToDistanceFromTargetAI();
        this.AddSubState(this.adaptSpeedToDistanceFromTarget);

        this.jumpToTarget = new JumpToTargetAI {
            distanceFromWhichToJump = 0.5f
        };
        this.AddSubState(this.jumpToTarget);

        this.triggerFollowTargetSteps = new TriggerFollowTargetStepsAI();
        this.AddSubState(this.triggerFollowTargetSteps);

        this.autoJump = new AutoJumpAI();
        this.AddSubState(this.autoJump);
    }
}
