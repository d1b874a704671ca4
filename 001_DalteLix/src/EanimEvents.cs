/*
 * Abstract MonoBehaviour base whose subclasses handle string-identified animation events.
 */
using UnityEngine;

public abstract class EanimEvents : MonoBehaviour
{
    public abstract void eanimEvent(string uid);
}
