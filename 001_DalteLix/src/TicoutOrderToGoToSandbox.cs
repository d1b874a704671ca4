/*
 * Puts a brain into its go-to state, moving toward a destination at the subclass's pace.
 */
using DalteLix.Singleton;
using UnityEngine;

/// <summary>
/// sandbox to prevent from asynchronicity
/// </summary>
public class TicoutOrderToGoToSandbox : TicoutOrderToMove
{
    protected void OrderToGoTo(BrainBase brain, Transform destination, bool recyclableDestination, System.Action onDone)
    {
        KappaController controller = brain.GetConcreteCapacityOfType<KappaController>();

        MastaGoToAI _goToAI = controller.GetStateOfType<MastaGoToAI>();

        // The same callback fills both callback slots of SetDestination. Whichever one fires, a
        // dispensed destination goes back to the dispenser before onDone runs.
        System.Action destinationReached = () =>
        {
            if (recyclableDestination)
            {
                SingletonMono<TransformDispenser>.instance.Recycle(destination);
            }

            onDone?.Invoke();
        };

        _goToAI.SetDestination(
            destination,

            GetMotion(),
            
            destinationReached,
            
            destinationReached);

        controller.SetState(_goToAI);
    }
}
