/*
 * Keeps a pooled tail transform trailing the brain, driven by a three-state machine on fixed
 * updates. While the brain moves, the tail sits on it, offset behind the motion when grounded.
 * Once movement stops, one adjusting step follows. It shifts a tail that sits on the brain to
 * behind the facing side, then checks for ground under the tail, trying the mirrored side and
 * finally the brain itself. The tail then stays immobile until the brain moves again.
 */
using UnityEngine;

public class KappaTailInfo : KappaInfoProvider
{
    [SerializeField] DataDetection masks;

    KappaCollisionInfo collisionInfo;
    KappaVisualInfo visualInfo;
    DataFormations parameters;
    
    Vector2 previousPos;

    public Transform tail { get; private set; }

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        collisionInfo = brain.GetConcreteCapacityOfType<KappaCollisionInfo>();
        visualInfo = brain.GetConcreteCapacityOfType<KappaVisualInfo>();
        parameters = brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataFormations>();
        // Seeding previousPos with the current position makes the first fixed step read as no
        // movement.
        previousPos = brain.transform.position;
        state = State.Moving;
    }

    public override void materialize()
    {
        base.materialize();
        // The tail is taken from TransformDispenser here and handed back on dematerialize. It
        // starts at the brain plus the visual centre offset.
        tail = TransformDispenser.instance.Get();
        tail.position = brain.position + visualInfo.center;
    }
    
    public override void dematerialize()
    { 
        TransformDispenser.instance.Recycle(tail);
    }

    enum State { Moving, Adjusting, Immobile }
    State state;

    public override void updateFixedKappa(float fdt)
    {
        base.updateFixedKappa(fdt);

        switch (state)
        {
            case State.Moving:
            {
                if (HasMoved())
                {
                    AdjustTailPosition();
                }
                else
                {
                    // The first still step only switches state; the adjustment runs on the
                    // following fixed step.
                    state = State.Adjusting;
                }
            }
                break;
            case State.Adjusting:
            {
                ShiftTailPosition();
                AdjustTailPositionToMakeSureThereIsGroundUnder();

                state = State.Immobile;
            }
                break;
            case State.Immobile:
            {
                if (HasMoved())
                {
                    state = State.Moving;
                }
            }
                break;
        }

        // Updated after the switch, so HasMoved always compares with the position from the
        // previous fixed step.
        previousPos = brain.position;
    }

    bool HasMoved()
    {
        // Exact comparison, so any change in position counts as movement.
        return previousPos != brain.position;
    }

    void AdjustTailPosition()
    {
        if (tail == null)
        {
            Debug.LogError("no tail already ?");
            Debug.LogError("a fixed update is called before init of kappas");
            return;
        }

        tail.position = brain.position;

        if (collisionInfo.IsGrounded())
        {

            var direction = (brain.position - previousPos).normalized;

            // The tail goes opposite to horizontal motion: moving right puts it one shift to the
            // left. With purely vertical motion, Mathf.Sign(0) is 1, so it goes left.
            tail.position += GetShift(-Mathf.Sign(direction.x));
        }
    }

    void ShiftTailPosition()
    {
        if ((Vector2)tail.position == brain.position)
        {
            // Only a tail sitting exactly on the brain, such as one left by airborne movement, is
            // pushed behind the facing direction.
            tail.position += GetShift(-visualInfo.GetFacingDirection());
        }
    }

    void AdjustTailPositionToMakeSureThereIsGroundUnder()
    {
        if (!GroundIsRightUnder(tail.position))
        {
            // This is the side the tail is on. The retry places it on the other side: a tail right
            // of the brain moves to the left. An equal x counts as right, since Sign(0) is 1.
            float direction = Mathf.Sign(((Vector2) tail.position - brain.position).x);

            tail.position = brain.position + (Vector2) GetShift(-direction);
            if (!GroundIsRightUnder(tail.position))
            {
                // With no ground on either side, the tail falls back onto the brain.
                tail.position = brain.position;
            }
        }
    }

    bool GroundIsRightUnder(Vector2 position)
    {
        // The ray starts 2 units above the point and travels 4 down, so ground within 2 units
        // above or below counts. The hit converts to bool through its collider.
        return Physics2D.Raycast(
            position + Vector2.up * 2,
            Vector2.down,
            4,
            masks.l_whatIsGround);
    }

    Vector3 GetShift(float direction)
    {
        // Sign normalises the argument, so any positive value shifts right and any negative value
        // shifts left by the same distance.
        return Vector3.right * parameters.distanceFromTargetToReach * Mathf.Sign(direction);
    }
}
