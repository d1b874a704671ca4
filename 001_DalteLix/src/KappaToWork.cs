/*
 * Interaction action whose default GetToWork interacts with a null argument and reports success.
 */
using UnityEngine;

public abstract class KappaToWork : KappaToInteract
{
    public virtual bool GetToWork()
    {
        Interact(null);
        return true;
    }
}
