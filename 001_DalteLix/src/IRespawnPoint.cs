/*
 * A named point with a transform, whose Respawn runs asynchronously as a UniTask.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public interface IRespawnPoint
{
    string name { get; }
    Transform transform { get; }

    UniTask Respawn();
}
