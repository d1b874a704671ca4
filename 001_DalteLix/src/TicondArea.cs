/*
 * Base for area conditions: the sealed check passes the serialized area tracker to an abstract
 * overload that subclasses implement.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

[Serializable]
public abstract class TicondArea : TicondVisual {
    public OisterAreaTinyTracker area;

    protected abstract bool Satisfied(OisterAreaTinyTracker area);

    protected sealed override bool Satisfied()
    {
        return Satisfied(area);

    }
}
