/*
 * Handles input while under the fluid surface. Entry starts a dive and subscribes to collision
 * events; exit emerges and unsubscribes. The left stick steers swimming, west dashes, and south
 * jumps out to midair. Touching flat-enough ground while out of fluid returns to
 * MastaDefaultInput. Rising slowly at the surface switches to MastaOnFluidSurfaceInput.
 */
using UnityEngine;

public class MastaInTheFluidDepthsInput : MachinaState
{
    private KappaCollisionInfo         collisionInfo;
    private KappaSubmergenceInfo       submergenceInfo;
    private KappaCollisionEventPublisher collisionEvent;
    private KappaToDive                     kappaToDive;
    private KappaToJump                     kappaToJump;
    /// <summary>
    /// Reset on every entry and set only in FixedUpdateMasta once submergence reports fluid. A
    /// south press before the body has actually been in fluid therefore does nothing.
    /// </summary>
    private bool                              hasDived;  
    
    public override void OnEnter()
    {
        base.OnEnter();
        InitProvider(ref collisionInfo);
        InitProvider(ref submergenceInfo);
        InitPublisher(ref collisionEvent);
        InitAction(ref kappaToDive);
        InitAction(ref kappaToJump, false);
        hasDived = false;
        
        kappaToDive?.Dive();
        if (collisionEvent != null)
        {
            // Paired with the removal in OnExit; without it the handler would keep switching
            // states after this one is left.
            collisionEvent.onCollisionEnter += OnCollisionEnter;
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        kappaToDive?.Emerge();
        if (collisionEvent != null)
        {
            collisionEvent.onCollisionEnter -= OnCollisionEnter;
        }
    }
    
    private void OnCollisionEnter(Collision2D collision)
    {
        if (!submergenceInfo.IsInFluid() && IsGround(collision.gameObject.layer))
        {
            Vector2 normal = collision.GetContact(0).normal;
            if (IsFlatEnough(normal))
            {
                SetControllerState<MastaDefaultInput>();
            }
        }
    }

    public bool IsGround(int layer)
    {
        // `<<` binds tighter than `&`, so this is mask & (1 << layer). For layer 8 that is mask &
        // 256, which is nonzero only if the mask includes layer 8.
        return (collisionInfo.GetGroundDetectionMask().value & 1 << layer) != 0;
    }

    public bool IsFlatEnough(Vector2 normal)
    {
        // For a unit contact normal, y >= 0.6 accepts surfaces tilted up to about 53 degrees from
        // horizontal; steeper walls are ignored.
        return normal.y >= 0.6f;
    }

    public override void OnJoyLeft(Vector2 value)
    {
        base.OnJoyLeft(value);
        kappaToDive?.SwimAccordingTo(value);
    }

    public override bool OnButtonDown(InputButtons buttonType)
    {
        if (base.OnButtonDown(buttonType)) return true;
        if (buttonType == InputButtons.PAD_WEST)
        {
            kappaToDive?.Dash(joyLeftValue);
            return true;
        }
        // Jumping out needs the south button, the body out of fluid, and at least one physics step
        // in fluid since entry.
        if (buttonType == InputButtons.PAD_SOUTH && !submergenceInfo.IsInFluid() && hasDived)
        {
            kappaToJump?.ForceJump(0);
            SetControllerState<MastaOnMidairInput>();
            return true;
        }
        return false;
    }
    
    public override void FixedUpdateMasta(float fdt)
    {
        base.FixedUpdateMasta(fdt);
        
        Vector2 velocity = collisionInfo.GetCurrentVelocity();
        // Example: at the surface, velocity (2, 5) switches; (4, 5) and (0, -1) do not. The
        // condition needs a non-negative vertical speed of at most 13 and a horizontal speed of at
        // most 3.
        if (submergenceInfo.IsAtSurface() && velocity.y >= 0f && velocity.y <= 13f && Mathf.Abs(velocity.x) <= 3f)
        {
            SetControllerState<MastaOnFluidSurfaceInput>();
        }

        // No return follows the switch above, so hasDived is still updated on the same step.
        if (submergenceInfo.IsInFluid())
        {
            hasDived = true;
        }
    }
}
