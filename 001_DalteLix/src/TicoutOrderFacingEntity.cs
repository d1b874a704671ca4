/*
 * Turns a brain toward another brain. It feeds one frame of movement input in that direction, then
 * zero input, then reports done.
 */
using System.Collections;
using DalteLix.Tico;
using UnityEngine;

[System.Serializable]
public class TicoutOrderFacingEntity : TicoutOrder
{
    public BrainSelector targetFacing;

    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        // The vector is normalized, so two brains at the same spot give a zero direction.
        Vector2 dir = (targetFacing.Get().position - brain.position).normalized;

        brain.StartCoroutine(execFacing(brain, dir, onDone));
    }

    IEnumerator execFacing(BrainBase brain, Vector2 dir, System.Action onDone)
    {
        brain.injectMovement(dir);
        yield return null;
        brain.injectMovement(Vector2.zero);

        onDone?.Invoke();
    }
}
