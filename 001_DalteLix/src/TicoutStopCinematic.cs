/*
 * Composite that reverses the per-brain setup of TicoutStartCinematic. Each team brain either
 * becomes recruitable again or has its pace cap raised to Run, and the selection wheel is switched
 * back on last.
 */
using System.Collections.Generic;
using UnityEngine;
using DalteLix.Tico;
using DalteLix.Singleton;

[System.Serializable]
public class TicoutStopCinematic : TicoutComposite {
    protected override void CreateTicouts(List<Ticout> container) {
        foreach (BrainBase brain in TinyTeam.instance)
        {
            if(WasInvolvedInCinematic(brain))
            {
                container.Add(new TicoutSetTinyRecruitable() { tiny = new BrainSelector() { selector = BrainSelector.SelectorType.ByReference, reference = brain }, value = true });
            }
            else
            {
                container.Add(new TicoutOrderToAdjustMovementPace() { brainToOrder = new BrainSelector() { selector = BrainSelector.SelectorType.ByReference, reference = brain }, highestReachablePace = MovementPace.Run });
            }
        }
        container.Add(new TicoutSetSelectionWheelActive() { value = true });
    }

    /// <summary>
    /// A brain counts as involved when its max motion differs from the Walk motion, because
    /// non-participants were capped at Walk. A brain without KappaToMove counts as not involved and
    /// gets the Run order.
    /// </summary>
    private bool WasInvolvedInCinematic(BrainBase brain)
    {
        KappaToMove motion = brain.GetConcreteCapacityOfType<KappaToMove>();
        return motion != null && motion.GetMaxMotion() != MovementPaceExtensions.ToMotion(MovementPace.Walk);
    }
}
