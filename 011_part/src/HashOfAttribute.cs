/*
 * Names an input property; the name is stored and never reassigned.
 */
using UnityEngine;

public class HashOfAttribute : PropertyAttribute
{
    public string inputProperty { get; }

    public HashOfAttribute(string inputProperty)
    {
        this.inputProperty = inputProperty;
    }
}
