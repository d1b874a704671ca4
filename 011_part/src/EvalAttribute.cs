/*
 * Pairs the name of an input property with an expression string, both fixed at construction.
 */
using UnityEngine;

public class EvalAttribute : PropertyAttribute
{
    public string inputProperty { get; }

    public string expression { get; }

    public EvalAttribute(string inputProperty, string expression)
    {
        this.inputProperty = inputProperty;
        this.expression = expression;
    }
}
