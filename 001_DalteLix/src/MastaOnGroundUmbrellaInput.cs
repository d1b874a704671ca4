/*
 * Ground input while the umbrella is open. Jumps are capped at one on entry, and the default cap
 * is restored on exit. Lift-off or a successful jump goes to MastaOnMidairUmbrellaInput. Before a
 * jump, the umbrella's physics are paused and the walking motion is copied into the umbrella
 * action. Down plus south closes the umbrella and requests a drop through the platform.
 */
using UnityEngine;

public class MastaOnGroundUmbrellaInput : MachinaStateComposite
{
    private KappaCollisionInfo          collisionInfo;
    private KappaGroundEventPublisher   groundEvent;
    private KappaToUseUmbrella          kappaToUseUmbrella;
    private KappaToMove                 kappaToMove;
    private KappaToJump                 kappaToJump;
    private KappaToTrigger              kappaToTrigger;
    
    public MastaOnGroundUmbrellaInput()
    {
        AddSubState(new HorizontalMoveInput());
        AddSubState(new ObserveInput());
        AddSubState(new GrabLadderInput());
        AddSubState(new FormationInput());
        AddSubState(new UmbrellaInput());
        AddSubState(new SpotInput());
        AddSubState(new InFluidTransitionInput());
    }
    
    public override void OnEnter()
    {
        base.OnEnter();
        InitProvider(ref collisionInfo);
        InitPublisher(ref groundEvent);
        InitAction(ref kappaToUseUmbrella, false);
        InitAction(ref kappaToMove);
        InitAction(ref kappaToJump);
        InitAction(ref kappaToTrigger);
        
        // Paired with ResetMaxJumps in OnExit, so the one-jump cap applies only while this state
        // is active.
        kappaToJump?.SetMaxJumps(1);
        
        if (groundEvent != null)
        {
            groundEvent.onLiftOff += OnLiftOff;
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        kappaToJump?.ResetMaxJumps();
        if (groundEvent != null)
        {
            groundEvent.onLiftOff -= OnLiftOff;
        }
    }

    private void OnLiftOff()
    {
        SetControllerState<MastaOnMidairUmbrellaInput>();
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
        if (kappaToMove != null && kappaToMove.IsSliding()) return;
        
        // The umbrella is closed before the drop-through is requested, and the state itself is not
        // changed here.
        if (JoyLeftIsDown())
        {
            kappaToUseUmbrella?.CloseUmbrella();
            kappaToMove?.GetThroughPlatform();
            return;
        }
        float inputDirection = joyLeftValue.x;
        // kappaToJump is used without a null check; the steps below run only when the jump
        // succeeds.
        if (kappaToJump.TryJump(inputDirection))
        {
            // Both steps run before the switch, so the midair umbrella state starts with the
            // motion the character had on ground.
            kappaToUseUmbrella?.DeactivateTemporarilyUmbrellaPhysics();
            TransferInertia();
            SetControllerState<MastaOnMidairUmbrellaInput>(InputButtons.PAD_SOUTH);
        }
    }

    /// <summary>
    /// Copies the move action's current motion into the umbrella action, which is the reverse of
    /// MastaOnMidairUmbrellaInput's TransferInertia. If the move action is missing, nothing
    /// happens.
    /// </summary>
    private void TransferInertia()
    {
        if (kappaToMove != null)
        {
            kappaToUseUmbrella?.ForceCurrentMotion(kappaToMove.GetCurrentMotion());
        }
    }
}
