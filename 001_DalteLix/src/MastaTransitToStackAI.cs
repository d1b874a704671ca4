/*
 * Walks to a stack target and stacks under it. Each step refreshes the move target. Once the
 * entity is grounded and within 2, it stacks at once if nothing is under the target or the target
 * is in position. Otherwise it waits until the target's under-count has stayed unchanged for 0.3
 * s, then stacks. Stacking calls StackOn and switches to MastaStackedAI.
 */
using UnityEngine;

public class MastaTransitToStackAI : MachinaStateComposite
{
    private MoveHorizontallyToTargetAI moveToTarget;
    private KappaCollisionInfo collisionInfo;
    private KappaToStack kappaToStack;

    public KappaToStack targetKappaToStack { get; set; }

    private const float DISTANCE_FROM_WHICH_TO_STACK = 2;

    private new Transform transform;
    private bool atDestination;
    private float timer;
    private int stackSize;

    public MastaTransitToStackAI()
    {
        moveToTarget = new MoveHorizontallyToTargetAI();
        moveToTarget.distanceFromTargetToReach = 0.5f;
        AddSubState(moveToTarget);

        AddSubState(new AutoJumpAI());
    }

    public override void OnEnter()
    {
        base.OnEnter();

        this.InitProvider(ref collisionInfo);
        this.InitAction(ref kappaToStack, false);

        transform = brainTransform;

        // Reset on every entry because the state instance is reused.
        atDestination = false;
        timer = 0;
        stackSize = 0;
    }

    public override void FixedUpdateMasta(float fdt)
    {
        // The target is assigned before the base update so the move sub-state follows its current
        // position in the same step.
        moveToTarget.target = targetKappaToStack.GetTransform();
        base.FixedUpdateMasta(fdt);

        if (false == atDestination)
        {
            MoveTowardsTarget();
        }
        else
        {
            WaitALittle(fdt);
        }
    }

    private void MoveTowardsTarget()
    {
        if (false == collisionInfo.IsGrounded()) return;

        if (ComputeDistance() > DISTANCE_FROM_WHICH_TO_STACK) return;
        
        stackSize = targetKappaToStack.UnderEntitiesCount();
        
        if ( stackSize == 0 || targetKappaToStack.InPosition() )
        {
            StackUnder( targetKappaToStack );
        }
        else
        {
            atDestination = true;
            ResetTimer();
        }
    }

    private float ComputeDistance()
    {
        return Vector2.Distance(transform.position, targetKappaToStack.GetTransform().position);
    }

    private void WaitALittle(float fdt)
    {
        timer -= fdt;

        // Any change in the count restarts the 0.3 s wait. For example, an entity joining at 0.1 s
        // left pushes stacking back by a full 0.3 s.
        if (StackSizeHasChanged())
        {
            stackSize = targetKappaToStack.UnderEntitiesCount();
            ResetTimer();
        }

        // Once waiting, stacking happens when the timer expires, without checking InPosition
        // again.
        if (timer <= 0)
        {
            StackUnder(targetKappaToStack);
        }
    }

    private void StackUnder(KappaToStack target)
    {
        target.StackOn(kappaToStack);
        this.SetControllerState<MastaStackedAI>();
    }

    private void ResetTimer()
    {
        timer = 0.3f;
    }

    private bool StackSizeHasChanged()
    {
        return targetKappaToStack.UnderEntitiesCount() != stackSize;
    }
}
