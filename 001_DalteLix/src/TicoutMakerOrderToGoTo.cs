/*
 * Builds a go-to order from a required destination Transform and a movement pace; a destination
 * that is not a Transform is cast to null.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class TicoutMakerOrderToGoTo : FsmStateTicoutOrderAction
{
    [ObjectType(typeof(Transform)), RequiredField]
    public FsmObject destination;
    public MovementPace moveType;

    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToGoTo()
        {
            destination = destination.Value as Transform,
            movementPace = moveType
        };
    }
}
