/*
 * Timeline signal emitter that carries a multi-line text description.
 */
using UnityEngine;
using UnityEngine.Timeline;

public class Tignal : SignalEmitter
{
    [TextArea]
    public string description;
}
