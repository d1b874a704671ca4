/*
 * Rope swinging. The horizontal stick swings and the vertical stick climbs. South, or any
 * collision while a swing action exists, unhooks and returns to MastaDefaultInput. Collision
 * handling is subscribed on entry and removed on exit.
 */
using UnityEngine;

public class MastaOnRopeInput : MachinaStateComposite
{
    private KappaCollisionEventPublisher collisionEvent;
    private KappaToSwing                 kappaToSwing;
    private KappaToJump                  kappaToJump;
    private KappaToMove                  kappaToMove;

    public MastaOnRopeInput()
    {
        AddSubState(new SpotInput());
    }
    
    public override void OnEnter()
    {
        base.OnEnter();
        InitPublisher(ref collisionEvent);
        InitAction(ref kappaToSwing);
        InitAction(ref kappaToJump);
        InitAction(ref kappaToMove, false);
        
        if (collisionEvent != null)
        {
            collisionEvent.onCollisionEnter += OnCollisionEnter;
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        if (collisionEvent != null)
        {
            collisionEvent.onCollisionEnter -= OnCollisionEnter;
        }
    }

    private void OnCollisionEnter(Collision2D collision)
    {
        // Without a swing action, collisions are ignored; a south press still unhooks and leaves
        // the state.
        if (kappaToSwing == null) return;
        Unhook();
    }

    public override void OnHorizontalJoyLeft(float value)
    {
        base.OnHorizontalJoyLeft(value);
        kappaToSwing?.SwingAccordingTo(value);
    }

    public override void OnVerticalJoyLeft(float value)
    {
        base.OnVerticalJoyLeft(value);
        // Stick input inside the inactive zone is sent as 0, so small drift does not move the
        // character along the rope.
        if (VerticalJoyLeftIsInactive())
            kappaToSwing?.ClimbAccordingTo(0);
        else
            kappaToSwing?.ClimbAccordingTo(value);
    }

    public override bool OnButtonDown(InputButtons buttonType)
    {
        if (base.OnButtonDown(buttonType)) return true;
        if (buttonType == InputButtons.PAD_SOUTH)
        {
            Unhook();
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// The swing action is unhooked before the switch; MastaDefaultInput then chooses the next
    /// state.
    /// </summary>
    private void Unhook()
    {
        kappaToSwing?.Unhook();
        SetControllerState<MastaDefaultInput>();
    }
}
