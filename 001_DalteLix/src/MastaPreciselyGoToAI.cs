/*
 * A go-to variant that must get within 0.1 of the destination. A jump sub-state jumps from the
 * ground when within 0.5. On arrival it switches to MastaDefaultInput.
 */
using System;

public class MastaPreciselyGoToAI : MastaAbstractGoToAI
{
    private JumpToTargetAI jumpToTargetAI;

    public MastaPreciselyGoToAI()
    {
        SetDistanceFromTargetToReach(0.1f);

        jumpToTargetAI = new JumpToTargetAI();
        jumpToTargetAI.distanceFromWhichToJump = 0.5f;
        jumpToTargetAI.groundedJump = true;
        AddSubState( jumpToTargetAI );
    }
    
    public override void SetDestination(UnityEngine.Transform destination, float maxMotion, Action onDestinationReached)
    {
        // The jump sub-state gets the destination before the base call, so both chase the same
        // transform.
        jumpToTargetAI.target = destination;
        
        base.SetDestination(destination, maxMotion, onDestinationReached);
    }

    protected override void OnDestinationReached()
    {
        base.OnDestinationReached();
        
        this.SetControllerState<MastaDefaultInput>();
    }
}
