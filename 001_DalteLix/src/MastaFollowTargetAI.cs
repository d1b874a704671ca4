/*
 * Follows a target with one horizontal and one vertical mover substate, and the target setter
 * forwards to both. maxMotion is read and written through the horizontal mover, which stops 0.3
 * from the target. On entry the state saves itself as the controller state.
 */
using UnityEngine;

public class MastaFollowTargetAI : MachinaStateComposite {

    public virtual Transform target { 
        set {
            this.moveHorizontallyToTarget.target = value;
            this.moveVerticallyToTarget.target = value;
        } }

    public float maxMotion { 
        get { return this.moveHorizontallyToTarget.maxMotion; } 
        set { this.moveHorizontallyToTarget.maxMotion = value; } }

    /// <summary>
    /// The setter is private so subclasses can configure these substates but cannot replace them.
    /// </summary>
    protected MoveHorizontallyToTargetAI moveHorizontallyToTarget { get; private set; }
    protected MoveVerticallyToTargetAI moveVerticallyToTarget { get; private set; }
    public MastaFollowTargetAI() {
        this.moveHorizontallyToTarget = new MoveHorizontallyToTargetAI() {
            distanceFromTargetToReach = 0.3f,
            distanceFromWhichToRun = 0
        };
        this.AddSubState(this.moveHorizontallyToTarget);

        this.moveVerticallyToTarget = new MoveVerticallyToTargetAI();
        this.AddSubState(this.moveVerticallyToTarget);
    }

    public override void OnEnter() {
        base.OnEnter();
        this.SaveControllerState(this);
    }
}
