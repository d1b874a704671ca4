/*
 * Legacy carry object. A brain whose carry capacity holds nothing picks it up, which hides it from
 * finding. Once thrown, each update applies gravity to the throw velocity, moves the object and
 * raycasts downward. A ground hit, or a contact reactor, plays a disappear animation and then
 * dematerializes it. Dropping it only makes it findable again.
 */
using fwp.save;
using System;
using UnityEngine;

/// <summary>
/// @deprecated
/// this behaviour is too much now ; need to use composition system like other objects
/// </summary>
[Obsolete("old logic for pickable/carry objects ; check OisterDiscoverable")]
public class OisterPickable : OisterTouchable
{
    public DataSignature signature;
    [Header("la bbox pendant le mid air")]
    public BoundingBoxBounds bboxThrow;
    [SerializeField] private bool _isThrowable = false;
    public bool isThrowable { get { return _isThrowable; } }
    public DataDetection groundDetection;
    /// <summary>
    /// Subtracted from the vertical velocity each second while thrown.
    /// </summary>
    private const float THROW_GRAVITY = 10f;

    private BrainBase thrower;
    private Vector2 velocity;



    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        TinyFacebook.sub(this);
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        thrower = null;
    }

    public override bool IsSatisfiedBy(BrainBase brain)
    {
        KappaToCarry carrier = brain.GetConcreteCapacityOfType<KappaToCarry>();
        // Not satisfied when the brain has no carry capacity or already holds something.
        return carrier != null && !carrier.HasGrabbedSomething();
    }

    public override void StartInteraction(BrainBase brain, string actionUid)
    {
        AddItselfTo(brain);
    }

    bool AddItselfTo(BrainBase interactor)
    {
        KappaToCarry item = interactor.GetConcreteCapacityOfType<KappaToCarry>();

        Debug.Log(interactor + " trying to register with " + this, this);

        if (item.HasGrabbedSomething())
            return false;

        // Hidden and moved to the gameplay sorting layer only when Pickup succeeds.
        if ((item.Pickup(this)))
        {
            SetFindable(false);
            Appearance?.SetSortingLayerToGameplay();
            FmodWrapper.Wrapper.playGlobalEmitter("pickup");
            return true;
        }
        return false;
    }

    public void DroppedBy(BrainBase dropper)
    {
        SetFindable(true);
    }

    public void ThrownBy(BrainBase thrower, Vector2 impulse)
    {
        // A non-null thrower is what IsThrown reports, and it enables movement in oisterUpdate.
        this.thrower = thrower;
        SetFindable(true);
        velocity = impulse;
        Appearance?.ResetSortingGroup();
    }

    protected override void oisterUpdate()
    {
        base.oisterUpdate();
        if (!IsThrown())
            return;

        // Velocity is updated before the position. Example: velocity (2, 5) with deltaTime 0.1
        // gives a y velocity of 4, then a move of (0.2, 0.4).
        velocity.y -= THROW_GRAVITY * Time.deltaTime;
        Vector2 dt = velocity;
        dt.x *= Time.deltaTime;
        dt.y *= Time.deltaTime;
        transform.position += (Vector3)dt;
        if (checkContact())
            onContact();
    }

    public bool IsThrown()
    {
        return thrower != null;
    }

    bool checkContact()
    {
        // detecte si on approche le sol
        float rayCastRadius = bboxThrow.getHalfHeight();
        // The ray length is half the throw bbox height, so contact fires once ground is within
        // that distance below the pivot.
        RaycastHit2D candidateHit = Physics2D.Raycast(transform.position, Vector2.down, rayCastRadius, groundDetection.l_whatIsGround);

        if (candidateHit.collider != null)
        {
            if (Verbosity)
            {
                Debug.Log("FOUND SOMETHING : " + candidateHit.collider.name,candidateHit.collider);
                Debug.Log("distance : " + candidateHit.distance);
                Debug.Log("ray size (bbox half height) : " + rayCastRadius);
                Debug.DrawLine(transform.position, candidateHit.point, Color.red, 3);
            }
            return true;
        }
        return false;
    }

    void onContact()
    {
        // Clearing thrower first stops movement and contact checks while the disappear animation
        // plays.
        thrower = null;
        Appearance.playTriggerAnimation("disappear", "Recycle", () =>
        {
            dematerialize();
        }
        );
    }

    public bool onContactReactor(ITriggerReactor reactor)
    {
        // Reports the contact as handled every time.
        onContact();
        return true;
    }
}
