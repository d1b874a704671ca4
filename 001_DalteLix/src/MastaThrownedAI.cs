/*
 * Moves a thrown entity like a boomerang. It navigates freely and spins. Its speed eases from
 * startSpeed toward 0 along speedCurve over duration, and its direction is mirrored on each
 * collision. Once it has been more than 1 unit from the thrower's center and comes back within
 * 0.6, the thrower grabs it back. When duration runs out it switches to MastaGoBackToThrowerAI. An
 * AutoMineAI sub-state runs alongside.
 */
using UnityEngine;

public class MastaThrownedAI : MachinaStateComposite
{
    private KappaCollisionEventPublisher collisionEvent;
    private KappaToNavigateFreely kappaToNavigateFreely;
    private KappaToRotate kappaToRotate;

    private Vector2 throwerCenter;

    public BrainBase thrower { get; set; }
    public Vector2 direction { get; set; }
    public float startSpeed { get; set; }
    public float duration { get; set; }
    public AnimationCurve speedCurve { get; set; }
    public float returnSpeed { get; set; }

    private float timer;
    private bool collided;
    private bool movedAwayFromThrower;

    public MastaThrownedAI()
    {
        AddSubState(new AutoMineAI());
    }

    public override void OnEnter()
    {
        base.OnEnter();
        
        this.InitPublisher( ref collisionEvent );
        this.InitAction( ref kappaToNavigateFreely );
        this.InitAction( ref kappaToRotate );

        // The thrower's center offset is read once on entry and added to the thrower's live
        // position at each step.
        throwerCenter = thrower.GetConcreteCapacityOfType<KappaVisualInfo>().center;

        if ( collisionEvent != null )
        {
            collisionEvent.onCollisionEnter += OnCollisionEnter;
        }

        kappaToNavigateFreely?.ActivateFreeNavigationMode( false, KappaToNavigateFreely.CollisionMode.Active );
        kappaToRotate?.RotateAt( 4 );
        // Per-throw values are reset because the same instance is reused across throws.
        timer = 0;
        collided = false;
        movedAwayFromThrower = false;
    }

    public override void OnExit()
    {
        base.OnExit();
        
        kappaToNavigateFreely?.DeactivateFreeNavigationMode();
        kappaToRotate?.Stop();
        
        if ( collisionEvent != null )
        {
            collisionEvent.onCollisionEnter -= OnCollisionEnter;
        }
    }

    private void OnCollisionEnter(Collision2D collision)
    {
        collided = true;
        BounceBack(collision.GetContact(0).normal);
    }

    private void BounceBack(Vector2 normal)
    {
        float dot = Vector2.Dot(normal, direction);
        // Reflects direction about the contact normal. With direction (1,0) and normal (-1,0), dot
        // is -1 and direction becomes (1,0) - (2,0) = (-1,0).
        direction -= normal * dot * 2;
    }

    public override void FixedUpdateMasta(float fdt)
    {
        base.FixedUpdateMasta(fdt);
    
        timer += fdt;

        Move();
        ForceThrowerToGrabBackIfCloseEnough();
        
        if ( timer >= duration )
        {
            GoBackToThrower();
        }
    }

    private void Move()
    {
        kappaToNavigateFreely?.MoveInDirection( direction, ComputeSpeed() );
    }

    private float ComputeSpeed()
    {
        // A curve value of 0 gives startSpeed and 1 gives 0. With startSpeed 10 and a curve value
        // of 0.25, the speed is 7.5.
        return Mathf.Lerp(startSpeed, 0, speedCurve.Evaluate(timer / duration));
    }

    private void ForceThrowerToGrabBackIfCloseEnough()
    {
        float distance = Vector2.Distance(ThrowerCenterPosition(), brainTransform.position);

        if (!movedAwayFromThrower)
        {
            // Until the entity first gets more than 1 unit away, no grab back happens, so it isn't
            // caught right after leaving the thrower.
            movedAwayFromThrower = distance > 1;
        }
        else if (distance < 0.6f)
        {
            thrower.GetCapacityOfType<KappaToThrowBoomerang>().GrabBack();
        }
    }

    private Vector2 ThrowerCenterPosition()
    {
        return thrower.position + throwerCenter;
    }

    private void GoBackToThrower()
    {
        var state = this.GetControllerStateOfType<MastaGoBackToThrowerAI>();
        state.thrower = thrower;
        // Without a collision, the return starts along the reverse of the throw direction. After a
        // bounce, the already reflected direction is used.
        state.startDirection = collided ? direction : direction * -1;
        state.speed = returnSpeed;
        SetControllerState(state);
    }
}
