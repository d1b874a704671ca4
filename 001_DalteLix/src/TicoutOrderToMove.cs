/*
 * Base for movement orders. Before moving, a brain that is not its group's leader leaves the
 * group, and its formation is reset to follow. This OrderTo does not call onDone; subclasses call
 * it first and hand onDone to the movement they start.
 */
using DalteLix.Tico;
using UnityEngine;
using UnityEngine.Serialization;

public abstract class TicoutOrderToMove : TicoutOrder
{
    /// <summary>
    /// The attribute keeps values that were saved under the old field name.
    /// </summary>
    [FormerlySerializedAs("moveType")]
    public MovementPace movementPace;

    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        LeaveGroupIfNotLeader(brain);
        ResetToDefaultFormation(brain);
    }

    void LeaveGroupIfNotLeader(BrainBase brain)
    {
        KappaToRecruit kappaToRecruit = brain.GetConcreteCapacityOfType<KappaToRecruit>();
        if(kappaToRecruit != null && !kappaToRecruit.IsLeader())
        {
            kappaToRecruit.LeaveGroup();
        }
    }

    void ResetToDefaultFormation(BrainBase brain)
    {
        KappaToOrchestrate _kappaToOrchestrate = brain.GetConcreteCapacityOfType<KappaToOrchestrate>();

        _kappaToOrchestrate?.OrderToFollow();
    }

    protected float GetMotion()
    {
        return movementPace.ToMotion();
    }

}
