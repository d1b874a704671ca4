/*
 * Moves a brain at once to a transform's position, and can reset it to the default input state.
 */
using DalteLix.Singleton;
using UnityEngine;

[System.Serializable]
public class TicoutOrderToTeleport : TicoutOrder
{
    public Transform destination;

    /// <summary>
    /// This is readonly and true, so the safe spawn branch is the one taken.
    /// </summary>
    readonly bool exitFluids = true;

    [Tooltip("force masta to default")]
    public bool resetState = true;

    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        if(exitFluids)
        {
            brain.spawnAtSafe(destination.position);
        }
        else
        {
            brain.spawnAt(destination.position);
        }

        if(resetState)
        {
            brain.controller.SetState<MastaDefaultInput>();
        }

        onDone?.Invoke();
    }
}
