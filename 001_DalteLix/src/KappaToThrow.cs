/*
 * Base for throw actions: callers check CanThrow before calling Throw.
 */
using UnityEngine;
using UnityEngine.Serialization;

public abstract class KappaToThrow : KappaAction
{
    public abstract bool CanThrow();
    public abstract void Throw(Vector2 direction);
}
