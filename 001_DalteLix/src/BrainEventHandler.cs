/*
 * Pairs an event hash with a list of commands; when triggered, every command runs in array order
 * against the brain that raised the event.
 */
using System;
using UnityEngine;

[Serializable]
public class BrainEventHandler
{
    [SerializeField, HashOf("eventName")] private int _eventHash;
    [SerializeField, SerializeReference, SubclassSelector] private BrainCommand[] listeners;

    public int eventHash => _eventHash;
    
    public void HandleEventTriggeredBy(BrainBase brain)
    {
        foreach (var listener in listeners)
        {
            listener.Execute(brain);
        }
    }
}
