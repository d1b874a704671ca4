/*
 * Builds a path-following order that also names a brain to wait for and the distance at which to
 * wait, along with the path Transform and the movement pace.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class TicoutMakerOrderToFollowPathByWaitingForBrain : FsmStateTicoutOrderAction
{
    [ObjectType(typeof(Transform)), RequiredField]
    public FsmObject path;
    public MovementPace moveType;
    public BrainSelector brainToWaitFor;
    /// <summary>
    /// Defaults to 3 and is copied as a plain float when the order is built, so later changes to
    /// the FSM variable do not reach an order that already exists.
    /// </summary>
    public FsmFloat distanceFromWhichToWait = 3;

    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToFollowPathByWaitingForBrain()
        {
            path = path.Value as Transform,
            movementPace = moveType,
            brainToWaitFor = brainToWaitFor,
            distanceFromWhichToWait = distanceFromWhichToWait.Value
        };
    }
}
