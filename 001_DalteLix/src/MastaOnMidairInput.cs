/*
 * Airborne input. Entry scales movement speed by the balancing value midairControlRatio and
 * subscribes to the CheckLanding sub-state's landing event. Exit restores a factor of 1 and
 * unsubscribes. On landing, the jump action is told it has landed and control goes to
 * MastaOnGroundInput. South attempts another jump without leaving this state.
 */
using UnityEngine;

public class MastaOnMidairInput : MachinaStateComposite
{
    private DataBasicMovement  parameters;
    private KappaToMove        kappaToMove;
    private KappaToJump        kappaToJump;
    private KappaToHang        kappaToHang;
    private KappaToTrigger     kappaToTrigger;
    /// <summary>
    /// Created once in the constructor and registered as a sub-state, so every entry reuses the
    /// same instance and only the handler is added and removed.
    /// </summary>
    private readonly CheckLanding checkLanding;

    public MastaOnMidairInput()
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
        
        // Fetched once through the provider and cached for later entries.
        if (parameters == null)
        {
            KappaBalancing balancing = null;
            InitProvider(ref balancing);
            parameters = balancing.GetChunkOfData<DataBasicMovement>();
        }

        kappaToMove?.SetSpeedFactor(parameters.midairControlRatio);
        checkLanding.landing += OnLanding;
    }
    
    public override void OnExit()
    {
        base.OnExit();
        kappaToMove?.SetSpeedFactor(1f);
        checkLanding.landing -= OnLanding;
    }

    private void OnLanding()
    {
        kappaToJump?.ForceLanding();
        SetControllerState<MastaOnGroundInput>();
    }

    public override bool OnButtonDown(InputButtons buttonType)
    {
        if (base.OnButtonDown(buttonType)) return true;
        if (buttonType == InputButtons.PAD_SOUTH)
        {
            float inputDirection = joyLeftValue.x;
            // The jump result is ignored; whether or not it succeeds, the state stays midair until
            // landing.
            kappaToJump?.TryJump(inputDirection);
            return true;
        }
        return false;
    }
}
