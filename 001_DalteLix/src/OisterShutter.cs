/*
 * A shutter that toggles between open and closed, either by rotating 90 degrees about z or by
 * sliding a set distance from its build position and back. activeShutter flips the tracked open
 * state, then either rotates at once or starts a slide. oisterUpdate advances an active slide each
 * frame. Slides alternate: one call moves to the destination, the next moves back to the start,
 * and a call during a slide reverses it.
 */
using UnityEngine;

public class OisterShutter : OisterBase, IShutter, IShutterBlocker
{
    public float distanceToSlide;
    public float slideSpeed;
    Vector3 slideDestination;
    Vector3 initialPosition;

    bool inverseSlide;
    bool callSetSlide;
    bool interruptedSlide;


    public bool slideInsteadOfRotate;
    [Tooltip("When the shutter is placed, please specifiy if this intial position is the open or close position")]
    public bool initialPositionIsOpen;

    [ReadOnly] public bool currentOpenPosition;

    [ContextMenu("set inverse rotation")]
    void cmSetInverseRotation()
    {
        Debug.Log("set inverse rotation");
        setInverseRotation();

    }

    [ContextMenu("set slide")]
    void cmSetSlide()
    {
        Debug.Log("set slide");
        callSetSlide = true;
    }


    protected override void build()
    {
        base.build();

        initialPosition = transform.position;

        currentOpenPosition = initialPositionIsOpen;

        Debug.Log(this + " IS OPEN ? " + initialPositionIsOpen);
    }

    public void setInverseRotation()
    {
        // Tests the quaternion's raw z component, not an Euler angle. Any nonzero z counts as
        // rotated and resets to identity; otherwise the shutter turns to 90 degrees.
        if (transform.rotation.z != 0)
        {
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
        else
        {
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
        }
    }

    public void setSlide()
    {
        // Rotated shutters slide along x and unrotated ones along y, by distanceToSlide from
        // initialPosition.
        if (transform.rotation.z != 0)
        {
            slideDestination = new Vector3(initialPosition.x + distanceToSlide, initialPosition.y,
                initialPosition.z);
        }
        else
        {
            slideDestination = new Vector3(initialPosition.x, initialPosition.y + distanceToSlide,
                initialPosition.z);
        }

        if (!inverseSlide)
        {
            transform.position = Vector3.MoveTowards(transform.position, slideDestination,
                Time.deltaTime * slideSpeed);

            // A reversal requested mid-slide flips inverseSlide, so the next frame heads back
            // toward the start.
            if (interruptedSlide)
            {
                inverseSlide = true; interruptedSlide = false;

            }

            // Within 0.2 units the shutter snaps to the target, the direction flips for the next
            // slide, and the per-frame sliding stops.
            if (Vector3.Distance(transform.position, slideDestination) < 0.2)
            {
                transform.position = slideDestination;
                inverseSlide = true;
                callSetSlide = false;
            }
        }
        else
        {
            transform.position = Vector3.MoveTowards(transform.position, initialPosition,
               Time.deltaTime * slideSpeed);

            if (interruptedSlide)
            {
                interruptedSlide = false;
                inverseSlide = false;
            }

            if (Vector3.Distance(transform.position, initialPosition) < 0.2)
            {
                transform.position = initialPosition;
                inverseSlide = false;
                callSetSlide = false;
            }
        }
    }

    protected void OnDrawGizmos()
    {
        Debug.DrawLine(initialPosition, slideDestination);
    }

    public void activeShutter(Component owner)
    {
        currentOpenPosition = !currentOpenPosition;
        Debug.Log(name + " called activeShutter : " + owner.name, owner);
        if (slideInsteadOfRotate)
        {
            Debug.Log("ACTIVATE SHUTTER");     
            // A call during a slide does not restart it; it sets interruptedSlide so setSlide
            // reverses direction on its next step.
            if (callSetSlide)
            {
                interruptedSlide = true;
               
            }
            else
            {
                callSetSlide = true;                    
            }         
        }
        else
        {
            setInverseRotation();
        }
    }

    protected override void oisterUpdate()
    {
        base.oisterUpdate();

        if (callSetSlide)
        {
            setSlide();
        }
    }

    public bool isInOpenPosition()
    {
        // In edit mode the inspector's initial state is reported, because currentOpenPosition is
        // first set at build.
        if (!Application.isPlaying) return initialPositionIsOpen;

        return currentOpenPosition;
    }

    public Vector2 getTopPosition()
    {
        return transform.position;
    }
}
