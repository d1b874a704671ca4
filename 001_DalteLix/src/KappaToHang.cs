/*
 * Chains brains below one another and simulates the chain as a Verlet rope. HangTo switches off
 * gravity, turns ghost mode on and zeroes velocity, then attaches the grabber below the lowest
 * member of the target's chain. It then animates the grabber into place under its new parent. Each
 * fixed step, only the member with nothing above drives the chain: it integrates the members
 * below, relaxes the distance constraints five times and rotates each member toward its parent.
 * LetGo cuts a member from its parent and returns it to normal physics.
 */
using UnityEngine;

public class KappaToHang : KappaAction
{
    private enum State
    {
        LerpingToStartPosition,
        PartOfSimulation
    }

    private KappaRigidbody2DProxy rigidBody;
    private KappaTransformProxy brainTransform;
    private KappaAnimationProxy proxyAnimation;
    
    private DataFormations parameters;
    private KappaToHang entityAbove;
    private KappaToHang entityUnder;
    private Vector3 previousPos;
    private Vector3 gravityDirection;
    
    private const int CONSTRAINTS_ITERATIONS = 5;

    private State state;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        
        rigidBody = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();
        brainTransform = brain.GetConcreteCapacityOfType<KappaTransformProxy>();
        proxyAnimation = brain.GetConcreteCapacityOfType<KappaAnimationProxy>();
        parameters = brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataFormations>();

        gravityDirection = Vector2.down;
        
        state = State.PartOfSimulation;
    }

    public Transform GetTransform()
    {
        // Recurses down to the bottom member's transform, or returns this one if nothing hangs
        // below.
        return entityUnder?.GetTransform() ?? brain.transform;
    }

    public KappaToHang GetTheTopOne()
    {
        return entityAbove?.GetTheTopOne() ?? this;
    }

    public int UnderEntitiesCount()
    {
        return ComputeUnderSize(0);
    }

    /// <summary>
    /// Counts the members below this one; with two hanging below, the size goes from 0 to 1 to 2.
    /// </summary>
    private int ComputeUnderSize(int size)
    {
        return entityUnder != null ? entityUnder.ComputeUnderSize(size + 1) : size;
    }

    public void HangTo(KappaToHang target)
    {
        rigidBody.SetGravityActive(false);
        rigidBody.SetGhostModeActive(true);
        
        rigidBody.ResetVerticalVelocityDirectAffectationPrevention();
        rigidBody.SetVerticalVelocity(0);
        rigidBody.SetHorizontalVelocity(0);
        
        // GrabbedBy walks down to the last member, so a new grabber always lands at the bottom. It
        // must run before SetState, which animates relative to entityAbove.
        target.GrabbedBy(this);
        SetState(State.LerpingToStartPosition);
    }

    public void LetGo()
    {
        // Only the link to the parent is cut; anything still hanging below this member stays
        // attached to it.
        if(entityAbove != null)
            entityAbove.entityUnder = null;
        entityAbove = null;
        
        rigidBody.SetGravityActive(true);
        rigidBody.SetGhostModeActive(false);
        
        proxyAnimation.Stop();
        brainTransform.SetRotation(0, true);

        state = State.PartOfSimulation;
    }

    private void GrabbedBy(KappaToHang grabber)
    {
        if(entityUnder != null)
        {
            entityUnder.GrabbedBy(grabber);
            return;
        }

        entityUnder = grabber;
        grabber.entityAbove = this;
    }

    private void SetState(State state)
    {
        this.state = state;
        
        switch (state)
        {
            case State.LerpingToStartPosition:
                // The target is relativeYPos below the parent, relative to the parent's transform,
                // reached over 0.3 seconds.
                proxyAnimation.AnimatePosition(new PositionAnimationParameters(
                    entityAbove.transform, -Vector2.up * parameters.relativeYPos, 0.3f));
                break;
            case State.PartOfSimulation:
                // Resetting previousPos gives a member zero Verlet velocity when it joins the
                // simulation, so it doesn't jump.
                previousPos = brain.transform.position;
                break;
        }
    }

    public override void updateFixedKappa(float fixedDeltaTime)
    {
        base.updateFixedKappa(fixedDeltaTime);
        
        switch (state)
        {
            case State.LerpingToStartPosition:
                if(proxyAnimation.Done())
                    SetState(State.PartOfSimulation);
                break;
            case State.PartOfSimulation:
                // Only the top member runs the chain, so each member is updated once per step.
                if(IsOnTop())
                    Orchestrate(fixedDeltaTime);
                break;
        }
    }

    private void Orchestrate(float fdt)
    {
        // The top member is never integrated here; it keeps its own movement and anchors the
        // chain.
        entityUnder?.Simulate(fdt);

        // Each pass pulls every link closer to rope length; five passes leave the links near that
        // length without exact convergence.
        for (int i = 0; i < CONSTRAINTS_ITERATIONS; i++)
        {
            Constrain();
        }
        
        entityUnder?.Rotate();
    }

    private void Simulate(float fdt)
    {
        // Members still animating into place are skipped, but the recursion still continues below
        // them.
        if(state == State.PartOfSimulation)
        {
            // Verlet step: the displacement since the last step is reapplied as velocity, then the
            // gravity pull is added.
            Vector3 velocity = (brain.transform.position - previousPos);
            previousPos = brain.transform.position;

            brain.transform.position += velocity;
            brain.transform.position += gravityDirection * parameters.ropeGravityStrength * fdt;
        }


        entityUnder?.Simulate(fdt);
    }

    private void Constrain()
    {
        if(entityUnder == null)
            return;

        if(state == State.PartOfSimulation && entityUnder.state == State.PartOfSimulation)
        {
            var directionToBelow = (Vector2) (brain.transform.position - entityUnder.brain.transform.position);
            // This is the error between the current distance and the rope length. It is positive
            // when the members are too far apart and negative when too close. At a distance of 1.5
            // with ropeRelativeYPos 1, the lower member is pulled 0.5 toward the upper one.
            float yOffsetToMaintain = directionToBelow.magnitude - parameters.ropeRelativeYPos;
            Vector3 correction = (Vector3) directionToBelow.normalized * yOffsetToMaintain;

            // The top member takes none of the correction; in lower pairs each member moves half.
            if (IsOnTop())
            {
                entityUnder.brain.transform.position += correction;
            }
            else
            {
                correction *= 0.5f;
                brain.transform.position -= correction;
                entityUnder.brain.transform.position += correction;
            }
        }

        entityUnder.Constrain();
    }

    private void Rotate()
    {
        if(state == State.PartOfSimulation)
        {
            // entityAbove is non-null here because Rotate only runs on members below the top. The
            // angle is measured from up toward the parent, so a member hanging straight down gets
            // 0.
            var direction = (Vector2) (entityAbove.brain.transform.position - brain.transform.position);
            float offsetAngle = Vector2.SignedAngle(Vector2.up, direction);

            brain.transform.localEulerAngles = new Vector3(brain.transform.localEulerAngles.x, 
                brain.transform.localEulerAngles.y, 
                offsetAngle);
        }

        entityUnder?.Rotate();
    }

    private bool IsOnTop()
    {
        return entityAbove == null;
    }
}
