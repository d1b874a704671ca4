/*
 * Builds a path-following order from a required Transform path and a movement pace; moveType fills
 * the order's movementPace field.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class TicoutMakerOrderToFollowPath : FsmStateTicoutOrderAction
{
    [ObjectType(typeof(Transform)), RequiredField]
    public FsmObject path;
    public MovementPace moveType;

    protected override TicoutOrder CreateOrder()
    {
        // The as cast gives a null path when the object is not a Transform.
        return new TicoutOrderToFollowPath()
        {
            path = path.Value as Transform,
            movementPace = moveType
        };
    }
}
