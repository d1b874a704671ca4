using UnityEngine;

public class TesterGridCollision : MonoBehaviour
{
    public bool isColliding;

    //Layers the collider cares about
    public LayerMask whatIsColliding;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The layer is tested as a bitmask: the collider matches when its layer bit is set in the
        // mask.
        if ((whatIsColliding & (1 << collision.gameObject.layer)) != 0)
        {
            isColliding = true;
        }

        else
        {
            // Any trigger on a layer outside the mask clears the flag, even while a matching
            // collider is still overlapping.
            isColliding = false;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if ((whatIsColliding & (1 << collision.gameObject.layer)) != 0)
        {
            isColliding = false;
        }

        else
        {
            // Leaving a collider on a layer outside the mask sets the flag.
            isColliding = true;
        }
    }
}
