/*
 * Sprint counterpart of MastaOnGroundInput, with a smaller set of sub-states. The sprint flag on
 * the move action is set at entry and cleared at exit. Letting the stick into the dead band or
 * starting to slide returns to MastaOnGroundInput, whose timer restarts from zero. Jumping or
 * lifting off goes to MastaOnMidairSprintInput, so airborne movement keeps sprinting.
 */
using UnityEngine;

public class MastaOnGroundSprintInput : MachinaStateComposite
{
    private KappaGroundEventPublisher   groundEvent;
    private KappaToMove                 kappaToMove;
    private KappaToJump                 kappaToJump;
    private KappaToTrigger              kappaToTrigger;
    
    public MastaOnGroundSprintInput()
    {
        AddSubState(new HorizontalMoveInput());
        AddSubState(new InteractionInput());
        AddSubState(new JobInput());
        AddSubState(new UmbrellaInput());
        AddSubState(new SpotInput());
        AddSubState(new InFluidTransitionInput());
    }
    
    public override void OnEnter()
    {
        base.OnEnter();
        InitPublisher(ref groundEvent);
        InitAction(ref kappaToMove);
        InitAction(ref kappaToJump);
        InitAction(ref kappaToTrigger);
        
        kappaToMove?.SetSprintActive(true);

        if (groundEvent != null)
        {
            groundEvent.onLiftOff += OnLiftOff;
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        kappaToMove?.SetSprintActive(false);
        if (groundEvent != null)
        {
            groundEvent.onLiftOff -= OnLiftOff;
        }
    }

    private void OnLiftOff()
    {
        SetControllerState<MastaOnMidairSprintInput>();
    }

    public override void OnHorizontalJoyLeft(float value)
    {
        base.OnHorizontalJoyLeft(value);

        // Checked on every horizontal stick event. For example, a value of 0.3 ends sprint
        // immediately.
        if (value > -Sprint.MAGNITUDE && value < Sprint.MAGNITUDE)
        {
            SetControllerState<MastaOnGroundInput>();
        }
    }

    public override bool OnButtonDown(InputButtons buttonType)
    {
        if (base.OnButtonDown(buttonType)) return true;
        if (buttonType == InputButtons.PAD_SOUTH)
        {
            OnJumpButtonDown();
            return true;
        }
        return false;
    }
    
    private void OnJumpButtonDown()
    {
        // This state has no down-press drop-through branch, so down plus south attempts an
        // ordinary jump.
        if (kappaToMove != null && kappaToMove.IsSliding()) return;
        
        float inputDirection = joyLeftValue.x;
        if (kappaToJump.TryJump(inputDirection))
        {
            SetControllerState<MastaOnMidairSprintInput>(InputButtons.PAD_SOUTH);
        }
    }

    public override void FixedUpdateMasta(float fdt)
    {
        base.FixedUpdateMasta(fdt);
        // Sliding ends the sprint on the physics step, the same condition that resets the sprint
        // timer in the ground state.
        if (kappaToMove != null && kappaToMove.IsSliding())
        {
            SetControllerState<MastaOnGroundInput>();
            return;
        }
    }
}
