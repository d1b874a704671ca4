/*
 * Caps the brain's top speed by setting its move capacity's maximum motion from the pace. A brain
 * without that capacity is left as is.
 */
using DalteLix.Tico;
using UnityEngine;

[System.Serializable]
public class TicoutOrderToAdjustMovementPace : TicoutOrder
{
    public MovementPace highestReachablePace;

    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        KappaToMove brainMoveKappa = brain.GetConcreteCapacityOfType<KappaToMove>();

        brainMoveKappa?.SetMaxMotion(highestReachablePace.ToMotion());

        onDone?.Invoke();
    }
}
