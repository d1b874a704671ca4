/*
 * Abstract serializable event. Play-mode construction stamps Time.time, edit mode leaves it at 0,
 * and stringify returns the runtime type name.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class TinyEventBase
{
    public float time;

    public abstract void destack();
    public abstract bool isValid();

    public TinyEventBase()
    {
        if (Application.isPlaying)
            time = Time.time;
    }
    public string stringify()
    {
        return this.GetType().ToString();
    }
}
