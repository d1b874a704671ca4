/*
 * Relays Unity's 2D trigger enter, exit and stay messages to protected virtual hooks with empty
 * bodies, so subclasses override only the ones they need.
 */
using UnityEngine;

public abstract class TinyColliderListener : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        TriggerEnter(collision);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        TriggerExit(collision);
    }
    
    private void OnTriggerStay2D(Collider2D collision)
    {
        TriggerStay(collision);
    }

    protected virtual void TriggerEnter(Collider2D collision)
    {
    }
    protected virtual void TriggerExit(Collider2D collision)
    {
    }
    protected virtual void TriggerStay(Collider2D collision)
    {
    }
}
