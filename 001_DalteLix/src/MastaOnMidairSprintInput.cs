/*
 * Midair counterpart of MastaOnGroundSprintInput, with the same sub-states as MastaOnMidairInput.
 * Entry sets the sprint flag, applies midairControlRatio and subscribes to landing. Exit clears
 * the flag and restores a speed factor of 1. Landing goes to MastaOnGroundSprintInput, so sprint
 * carries through a jump. A stick inside the dead band drops back to MastaOnMidairInput.
 */
using UnityEngine;

public class MastaOnMidairSprintInput : MachinaStateComposite
{
    private DataBasicMovement   parameters;
    private KappaToMove         kappaToMove;
    private KappaToJump         kappaToJump;
    private KappaToHang         kappaToHang;
    private KappaToTrigger      kappaToTrigger;
    /// <summary>
    /// Built once in the constructor, like the field in MastaOnMidairInput; the landing handler is
    /// attached per entry and detached per exit.
    /// </summary>
    private CheckLanding        checkLanding;

    public MastaOnMidairSprintInput()
    {
        AddSubState(new HorizontalMoveInput());
        AddSubState(new GlideInput());
        AddSubState(new InteractionInput());
        AddSubState(new GrabLadderInput());
        AddSubState(new DiveInput());
        AddSubState(new QuickThrowInput());
        AddSubState(new JobInput());
        AddSubState(new UmbrellaInput());
        AddSubState(new SpotInput());
        AddSubState(new InFluidTransitionInput());
        AddSubState(new FallZiplineInput());
        {
            checkLanding = new CheckLanding();
            AddSubState(checkLanding);
        }
    }
    
    public override void OnEnter()
    {
        base.OnEnter();
        
        InitAction(ref kappaToMove);
        InitAction(ref kappaToJump);
        InitAction(ref kappaToHang);
        InitAction(ref kappaToTrigger);
        
        if (parameters == null)
        {
            KappaBalancing balancing = null;
            InitProvider(ref balancing);
            parameters = balancing.GetChunkOfData<DataBasicMovement>();
        }

        // Both settings are undone in OnExit.
        kappaToMove?.SetSprintActive(true);
        kappaToMove?.SetSpeedFactor(parameters.midairControlRatio);
        checkLanding.landing += OnLanding;
    }
    
    public override void OnExit()
    {
        base.OnExit();
        kappaToMove?.SetSprintActive(false);
        kappaToMove?.SetSpeedFactor(1f);
        checkLanding.landing -= OnLanding;
    }

    private void OnLanding()
    {
        kappaToJump?.ForceLanding();
        // Landing keeps sprint active; the ground sprint state returns to normal ground input
        // itself if the stick is released.
        SetControllerState<MastaOnGroundSprintInput>();
    }

    public override void OnHorizontalJoyLeft(float value)
    {
        base.OnHorizontalJoyLeft(value);
        
        // Example: a value of 0.2 switches to plain midair input, and this state's OnExit clears
        // the sprint flag.
        if (value > -Sprint.MAGNITUDE && value < Sprint.MAGNITUDE)
        {
            SetControllerState<MastaOnMidairInput>();
        }
    }
    
    public override bool OnButtonDown(InputButtons buttonType)
    {
        if (base.OnButtonDown(buttonType)) return true;
        if (buttonType == InputButtons.PAD_SOUTH)
        {
            float inputDirection = joyLeftValue.x;
            kappaToJump?.TryJump(inputDirection);
            return true;
        }
        return false;
    }
}
