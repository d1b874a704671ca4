/*
 * Trigger probe that sets isColliding on entry and clears it on exit, for colliders on layers in
 * whatIsColliding. The flag follows the latest matching event, not a count of overlaps.
 */
using UnityEngine;

public class TesterGridCollision : MonoBehaviour
{
    public bool isColliding;

    //Layers the collider cares about
    public LayerMask whatIsColliding;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Tests the collider's layer bit: layer 8 is checked as 1<<8 = 256 against the mask.
        if ((whatIsColliding & (1 << collision.gameObject.layer)) != 0)
        {
            isColliding = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if ((whatIsColliding & (1 << collision.gameObject.layer)) != 0)
        {
            isColliding = false;
        }
    }
}
