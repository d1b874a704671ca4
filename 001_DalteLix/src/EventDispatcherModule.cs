/*
 * Abstract serializable handler that receives each dispatched event hash together with its brain.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class EventDispatcherModule
{
    public abstract void HandleEventTriggeredBy(int eventHash, BrainBase brain);
}
