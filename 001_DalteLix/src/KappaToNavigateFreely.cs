/*
 * Switches a body between free navigation and normal platforming physics. Activation turns gravity
 * off, moves the proxy to native Unity physics with drag 2, makes the body kinematic or turns
 * collision off when asked, and pivots rotation around the visual center. Deactivation restores
 * gravity, the semi-simulated strategy, zero drag, an active body type, ghost mode off and an
 * upright rotation. MoveInDirection writes velocity directly. While autoRotate is on, each update
 * turns the body toward its velocity.
 */
using UnityEngine;
using Vector2 = UnityEngine.Vector2;

public class KappaToNavigateFreely : KappaAction, ISelectable, iTiniesFacebook, fwp.industries.facebook.IFacebook
{
    public enum CollisionMode { None, Kinematic, Active }
    private KappaVisualInfo visualInfo;
    private KappaRigidbody2DProxy rigidBody;
    private KappaTransformProxy brainTransform;

    private bool autoRotate;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        visualInfo = brain.GetConcreteCapacityOfType<KappaVisualInfo>();
        rigidBody = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();
        brainTransform = brain.GetConcreteCapacityOfType<KappaTransformProxy>();
    }

    public void onSelected()
    {
    }

    public void onUnselected()
    {
    }

    public bool IsSelectable()
    {
        return isFreezed();
    }

    public void SetFreeNavigationModeActive(bool value)
    {
        if (value)
        {
            // The public toggle always uses auto rotation and Active collisions.
            ActivateFreeNavigationMode(true, CollisionMode.Active);
        }
        else
        {
            DeactivateFreeNavigationMode();
        }
    }

    public void ActivateFreeNavigationMode(bool withAutoRotation, CollisionMode collisionMode)
    {
        rigidBody.SetGravityActive(false);
        rigidBody.SetStrategy(rigidBody.NATIVE_UNITY_PHYSICS_STRATEGY);
        rigidBody.SetLinearDrag(2.0f);
        // Active leaves the body type and collision unchanged.
        if (collisionMode == CollisionMode.Kinematic)
        {
            rigidBody.SetBodyTypeActive(false);
        }
        else if (collisionMode == CollisionMode.None)
        {
            rigidBody.DisableCollision();
        }

        brainTransform.SetRotationRelativePivot(visualInfo.center);

        autoRotate = withAutoRotation;
    }

    public void DeactivateFreeNavigationMode()
    {
        rigidBody.SetGravityActive(true);
        rigidBody.SetStrategy(rigidBody.SEMI_SIMULATED_PHYSICS_STRATEGY);
        rigidBody.SetLinearDrag(0.0f);
        // Restores body type and ghost mode whichever CollisionMode was used on activation.
        rigidBody.SetBodyTypeActive(true);
        rigidBody.SetGhostModeActive(false);

        brainTransform.SetRotationRelativePivot(Vector2.zero);
        brainTransform.SetRotation(0.0f, true);
        autoRotate = false;
    }

    public void MoveInDirection(Vector2 direction, float speed)
    {
        // The direction is not normalized, so its length scales the speed: (0.5, 0) at speed 4
        // gives 2 units/s.
        rigidBody.SetVelocity(direction * speed);
    }

    public override void updateKappa(float dt)
    {
        base.updateKappa(dt);
        if (autoRotate)
        {
            RotateAccordingToMovementDirection();
        }
    }

    private void RotateAccordingToMovementDirection()
    {
        var velocity = rigidBody.GetVelocity();

        // Speeds below 2 units/s (sqrMagnitude under 4) are treated as zero; SignedAngle against a
        // zero vector returns 0, so a slow body turns upright.
        if (velocity.sqrMagnitude < 4.0f)
        {
            velocity = Vector2.zero;
        }

        // The angle is measured from up with counterclockwise positive, so a velocity of (-3, 0)
        // gives 90 degrees.
        brainTransform.SetRotation(Vector2.SignedAngle(Vector2.up, velocity), true);
    }
}
