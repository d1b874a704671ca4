/*
 * Stores one animator parameter write as a name with its hash, a type tag and three value slots,
 * all set in the inspector. Set pushes only the value that matches the type onto an Animator, and
 * it finds the parameter by the stored hash rather than by name.
 */
using System;
using UnityEngine;

[Serializable]
public struct AnimatorParam
{
    public enum ParamType { Bool, Float, Int }

    [SerializeField] private string paramName;
    [SerializeField, HashOf(nameof(paramName))] private int paramHash;
    [SerializeField] private ParamType type;
    [SerializeField, VisibleWhenEnum(nameof(type), nameof(ParamType.Bool))] private bool boolValue;
    [SerializeField, VisibleWhenEnum(nameof(type), nameof(ParamType.Float))] private float floatValue;
    [SerializeField, VisibleWhenEnum(nameof(type), nameof(ParamType.Int))] private int intValue;
    
    public void Set(Animator animator)
    {
        switch (type)
        {
            case ParamType.Bool:
                animator.SetBool(paramHash, boolValue);
                return;
            case ParamType.Float:
                animator.SetFloat(paramHash, floatValue);
                return;
            case ParamType.Int:
                animator.SetInteger(paramHash, intValue);
                return;
        }
    }
}
