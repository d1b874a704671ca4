/*
 * Makes a rope's first child segment kinematic and pushes it sideways back and forth each frame.
 */
using UnityEngine;

public class RopeSlefMovementControl : MonoBehaviour
{
    public Rope rope;
    Transform firstSegment;

    void Start()
    {
        if (!rope)
        {
            rope = GetComponent<Rope>();
        }
        
        if (rope)
        {
            firstSegment = rope.transform.GetChild(0);
            firstSegment.GetComponent<Rigidbody2D>().isKinematic = true;
        }
    }

    private float elapsedTime;

    void Update()
    {
        this.elapsedTime += Time.deltaTime;
        if (rope)
        {
            // Velocity 2·sin(t) sweeps between -2 and 2 units/s, one cycle every 2π seconds.
            firstSegment.GetComponent<Rigidbody2D>().linearVelocity = new Vector2(2 * Mathf.Sin(elapsedTime), 0);
        }
    }
}
