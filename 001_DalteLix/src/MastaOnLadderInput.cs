/*
 * Ladder climbing. Entry grabs the available ladder, and the vertical stick climbs. South lets go
 * and jumps toward the horizontal stick direction into MastaOnMidairInput. Reaching the top or
 * bottom lets go and returns to MastaDefaultInput, which picks the next state.
 */
using UnityEngine;

public class MastaOnLadderInput : MachinaState
{
    private KappaToClimb kappaToClimb;
    private KappaToJump  kappaToJump;
    
    public override void OnEnter()
    {
        base.OnEnter();
        
        InitAction(ref kappaToClimb);
        InitAction(ref kappaToJump);
        
        kappaToClimb?.GrabAvailableLadder();
    }

    public override void OnVerticalJoyLeft(float value)
    {
        base.OnVerticalJoyLeft(value);
        kappaToClimb?.ClimbAccordingTo(value);
    }
    
    public override bool OnButtonDown(InputButtons buttonType)
    {
        if (base.OnButtonDown(buttonType)) return true;
        if (buttonType == InputButtons.PAD_SOUTH)
        {
            // The ladder is released before the forced jump, and then the state moves to midair.
            kappaToClimb?.LetGoOfLadder();
            float inputDirection = joyLeftValue.x;
            kappaToJump?.ForceJump(inputDirection);
            SetControllerState<MastaOnMidairInput>(buttonType);
            return true;
        }
        return false;
    }

    public override void UpdateMasta(float dt)
    {
        base.UpdateMasta(dt);
        // Without a climb action there is nothing to track, so the end-of-ladder check is skipped.
        if (kappaToClimb == null) return;
        if (kappaToClimb.TopOrBottomIsReached())
        {
            kappaToClimb.LetGoOfLadder(); 
            SetControllerState<MastaDefaultInput>();
        }
    }
}
