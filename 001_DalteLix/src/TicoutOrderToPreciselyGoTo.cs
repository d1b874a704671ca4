/*
 * Walks a brain to a transform with its precise go-to state, at the set pace, after the move base
 * resets group and formation. onDone fires on arrival.
 */
using UnityEngine;

[System.Serializable]
public class TicoutOrderToPreciselyGoTo : TicoutOrderToMove
{
    public Transform destination;

    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        base.OrderTo(brain, onDone);

        KappaController controller = brain.GetConcreteCapacityOfType<KappaController>();

        MastaPreciselyGoToAI _goToAI = controller.GetStateOfType<MastaPreciselyGoToAI>();

        _goToAI.SetDestination(destination, GetMotion(), onDone);

        controller.SetState(_goToAI);
    }
}
