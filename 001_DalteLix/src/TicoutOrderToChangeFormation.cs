/*
 * Switches a brain's group formation to follow, stack or wheel. A brain without the orchestrate
 * capacity is skipped, and onDone runs at once either way.
 */
using DalteLix.Tico;
using UnityEngine;

[System.Serializable]
public class TicoutOrderToChangeFormation : TicoutOrder
{
    public enum Formation
    {
        Follow,
        Stack,
        Wheel
    }

    public Formation formation;

    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        KappaToOrchestrate _kappaToOrchestrate = brain.GetConcreteCapacityOfType<KappaToOrchestrate>();
        if(_kappaToOrchestrate != null)
        {
            // Each enum value maps to one orchestrate call; any other value falls through and does
            // nothing.
            switch (formation)
            {
                case Formation.Follow:
                    _kappaToOrchestrate.OrderToFollow();
                    break;

                case Formation.Stack:
                    _kappaToOrchestrate.OrderToStack();
                    break;

                case Formation.Wheel:
                    _kappaToOrchestrate.OrderToDoTheWheel();
                    break;
            }
        }

        onDone?.Invoke();
    }

}
