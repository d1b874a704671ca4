/*
 * Passes named animation events to onAnimationEvent subscribers, and does nothing when there are
 * none.
 */
using System;
using UnityEngine;


public class KappaAnimationEventPublisher : KappaEventPublisher
{
    public event Action<string> onAnimationEvent;
    
    public void Publish(string eventName)
    {
        onAnimationEvent?.Invoke(eventName);
    }
}
