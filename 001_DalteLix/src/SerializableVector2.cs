/*
 * Holds a Vector2's x and y as public floats in a struct marked Serializable. It offers
 * conversions both ways and a "(x, y)" string form.
 */
using System;
using UnityEngine;

[Serializable]
public struct SerializableVector2
{
    public float x;

    public float y;
    
    public SerializableVector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }
    public SerializableVector2(Vector2 source)
    {
        this.x = source.x;
        this.y = source.y;
    }

    public Vector2 ToVector2()
    {
        return new Vector2(this.x, this.y);
    }

    public override string ToString()
    {
        return string.Format("({0}, {1})", this.x, this.y);
    }
}
