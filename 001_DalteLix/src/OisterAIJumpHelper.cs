/*
 * Makes a brain under AI control jump over the assigned obstacle. On each physics tick, every
 * tracked brain jumps only if it is grounded and its velocity points towards the obstacle.
 */
using System.Linq;
using UnityEngine;

public class OisterAIJumpHelper : OisterActor<BrainBase>
{

    [Tooltip("le transform de l'objet qu'il faut surmonter")]
    public Transform obstacle;

    protected override bool CanActOn(BrainBase brain)
    {
        // Only brains whose current controller state type name contains "AI" are tracked. A null
        // state type gives false.
        return brain.controller.GetCurrentStateType()?.Name.Contains("AI") ?? false;
    }

    protected override void ActOn(BrainBase brain)
    {
        if (!brain.GetConcreteCapacityOfType<KappaCollisionInfo>().IsGrounded())
            return;

        if (!MovingTowardsObstacle(brain))
            return;

        brain.GetConcreteCapacityOfType<KappaToJump>().TryJump();
    }

    bool MovingTowardsObstacle(BrainBase brain)
    {
        // A positive dot product means the velocity has a component towards the obstacle. For
        // example, with the obstacle at +x and velocity (-1, 0), the result is negative, so there
        // is no jump.
        return Vector2.Dot((Vector2)obstacle.position - brain.position, brain.GetConcreteCapacityOfType<KappaCollisionInfo>().GetCurrentVelocity()) > 0;
    }
}
