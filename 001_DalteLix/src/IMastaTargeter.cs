/*
 * Exposes an object's own transform and the transform of its target.
 */
using UnityEngine;

public interface IMastaTargeter
{
    Transform transform { get; }
    Transform target { get; }
}
