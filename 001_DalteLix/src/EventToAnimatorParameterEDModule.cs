/*
 * Maps event hashes onto an Animator. The first converter whose hash matches applies all its
 * parameter writes and ends handling. With no match, an animator parameter whose nameHash equals
 * the event hash is fired as a trigger; otherwise the event is ignored.
 */
using System;
using UnityEngine;

[Serializable]
public class EventToAnimatorParameterEDModule : EventDispatcherModule
{
    [SerializeField] private Animator animator;
    [SerializeField] EventToParameterConverter[] converters;

    public override void HandleEventTriggeredBy(int eventHash, BrainBase brain)
    {
        foreach (var converter in converters)
        {
            if (converter.eventHash == eventHash)
            {
                Array.ForEach(converter.animatorParameters, (param => param.Set(animator)));
                return;
            }
        }

        if (HasParameter(animator, eventHash))
        {
            animator.SetTrigger(eventHash);
        }
    }

    bool HasParameter(Animator animator, int paramHash)
    {
        return Array.Exists(animator.parameters, (param => param.nameHash == paramHash));
    }
}
