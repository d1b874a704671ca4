/*
 * Abstract serializable action that a brain event runs against the brain that raised it.
 */
using System;

[Serializable]
public abstract class BrainCommand
{
    public abstract void Execute(BrainBase brain);
}
