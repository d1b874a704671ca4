/*
 * Main on-ground input state. It composes the movement, interaction, ladder, throw, umbrella and
 * other sub-states. The lift-off event moves it to MastaOnMidairInput, and south jumps or drops
 * through a platform. Each update it times how long the stick is held past Sprint.MAGNITUDE. Once
 * that time reaches the balancing value timeBeforeSprint, it switches to MastaOnGroundSprintInput.
 */
using UnityEngine;

public class MastaOnGroundInput : MachinaStateComposite
{
    private KappaCollisionInfo          collisionInfo;
    private KappaGroundEventPublisher   groundEvent;
    private KappaToMove                 kappaToMove;
    private KappaToJump                 kappaToJump;
    private KappaToTrigger              kappaToTrigger;
    
    private DataBasicMovement parameters;
    /// <summary>
    /// Seconds the stick has been held outside the dead band while not sliding; reset on entry,
    /// inside the dead band, and while sliding.
    /// </summary>
    private float            sprintTimer;
    
    public MastaOnGroundInput()
    {
        AddSubState(new HorizontalMoveInput());
        AddSubState(new InteractionInput());
        AddSubState(new GrabLadderInput());
        AddSubState(new ObserveInput());
        AddSubState(new FormationInput());
        AddSubState(new TriggerAimingInput());
        AddSubState(new QuickThrowInput());
        AddSubState(new JobInput());
        AddSubState(new UmbrellaInput());
        AddSubState(new SpotInput());
        AddSubState(new InFluidTransitionInput());
        AddSubState(new TriggerTeamResurrectionInput());
    }
    
    public override void OnEnter()
    {
        base.OnEnter();
        InitProvider(ref collisionInfo);
        InitPublisher(ref groundEvent);
        InitAction(ref kappaToMove);
        InitAction(ref kappaToJump);
        InitAction(ref kappaToTrigger);
        
        // Fetched once and cached, so later entries reuse the same movement data.
        if (parameters is null) parameters = brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataBasicMovement>();
        if (groundEvent != null)
        {
            groundEvent.onLiftOff += OnLiftOff;
        }

        sprintTimer = 0;
    }

    public override void OnExit()
    {
        base.OnExit();
        if (groundEvent != null)
        {
            groundEvent.onLiftOff -= OnLiftOff;
        }
    }

    private void OnLiftOff()
    {
        SetControllerState<MastaOnMidairInput>();
    }

    public override void OnHorizontalJoyLeft(float value)
    {
        base.OnHorizontalJoyLeft(value);

        // The band is open: -0.5 < value < 0.5 resets the timer, while exactly 0.5 counts as
        // pushed.
        if (value > -Sprint.MAGNITUDE && value < Sprint.MAGNITUDE)
        {
            sprintTimer = 0;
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
        // While sliding, south neither jumps nor drops through, though the press is still reported
        // as handled.
        if (kappaToMove != null && kappaToMove.IsSliding()) return;

        // Holding down with jump asks for a drop through the platform instead of a jump, and the
        // state stays on ground.
        if (JoyLeftIsDown())
        {
            kappaToMove?.GetThroughPlatform();
            return;
        }
        float inputDirection = joyLeftValue.x;
        // Only a successful jump changes state; a refused jump leaves the character on ground.
        // kappaToJump is used without a null check here.
        if (kappaToJump.TryJump(inputDirection))
        {
            SetControllerState<MastaOnMidairInput>(InputButtons.PAD_SOUTH);
        }
    }

    public override void UpdateMasta(float dt)
    {
        base.UpdateMasta(dt);
        HandleSprintTransition(dt);
    }

    private void HandleSprintTransition(float dt)
    {
        // `&&` binds tighter than `||`, so the timer resets when the stick is inside the band or
        // when sliding. Example: with timeBeforeSprint 0.5, dt 0.125 and x held at 0.8, the fourth
        // update reaches 0.5 and switches to sprint.
        if (joyLeftValue.x > -Sprint.MAGNITUDE && joyLeftValue.x < Sprint.MAGNITUDE || kappaToMove != null && kappaToMove.IsSliding())
        {
            sprintTimer = 0;
            return;
        }
        sprintTimer += dt;
        if (sprintTimer >= parameters.timeBeforeSprint)
        {
            SetControllerState<MastaOnGroundSprintInput>();
        }
    }
}

/// <summary>
/// Shared stick threshold for entering and leaving sprint, used by the ground, ground sprint and
/// midair sprint states.
/// </summary>
public class Sprint
{
    public const float MAGNITUDE = 0.5f;
}
