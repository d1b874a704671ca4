/*
 * Sets one Animator parameter, picked by type, from the matching name and value fields, then
 * always calls onDone.
 */
using UnityEngine;
using System;
using DalteLix.Tico;

[Serializable]
public class TicoutAnimatorSet : Ticout {
    /// <summary>
    /// Decides which name/value pair Execute reads. For example, Int uses only intParameter and
    /// intValue and ignores the float, bool and trigger fields.
    /// </summary>
    public AnimatorControllerParameterType type = AnimatorControllerParameterType.Trigger;
    public Animator animator;

    [VisibleWhenEnumAttribute(nameof(type), nameof(AnimatorControllerParameterType.Float)),AnimatorFloatAttribute(nameof(animator))]
    public string floatParameter;
    [VisibleWhenEnumAttribute(nameof(type), nameof(AnimatorControllerParameterType.Float))]
    public float floatValue;

    [VisibleWhenEnumAttribute(nameof(type), nameof(AnimatorControllerParameterType.Int)),AnimatorIntAttribute(nameof(animator))]
    public string intParameter;
    [VisibleWhenEnumAttribute(nameof(type), nameof(AnimatorControllerParameterType.Int))]
    public int intValue;

    [VisibleWhenEnumAttribute(nameof(type), nameof(AnimatorControllerParameterType.Bool)),AnimatorBoolAttribute(nameof(animator))]
    public string boolParameter;
    [VisibleWhenEnumAttribute(nameof(type), nameof(AnimatorControllerParameterType.Bool))]
    public bool boolValue;

    [VisibleWhenEnumAttribute(nameof(type), nameof(AnimatorControllerParameterType.Trigger)),AnimatorTriggerAttribute(nameof(animator))]
    public string triggerParameter;

    override public void Execute(Action onDone) {
        if (animator != null) {
            switch (type) {
                case AnimatorControllerParameterType.Float:
                    animator.SetFloat(floatParameter, floatValue);
                    break;
                case AnimatorControllerParameterType.Int:
                    animator.SetInteger(intParameter, intValue);
                    break;
                case AnimatorControllerParameterType.Bool:
                    animator.SetBool(boolParameter, boolValue);
                    break;
                case AnimatorControllerParameterType.Trigger:
                    animator.SetTrigger(triggerParameter);
                    break;
                // Only Float, Int, Bool and Trigger are handled. Any other enum value logs a
                // warning and sets nothing.
                default:
                    Debug.LogWarning("unsupported : " + type);
                    break;
            }
        }
        // Completion runs whether or not a parameter was set, so a null animator just finishes
        // without doing anything.
        onDone?.Invoke();
    }
}
