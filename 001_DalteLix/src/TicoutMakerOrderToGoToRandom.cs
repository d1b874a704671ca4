/*
 * Builds a TicoutOrderToGoToRandom from an array of destination Transforms, shared by reference,
 * and a movement pace.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class TicoutMakerOrderToGoToRandom : FsmStateTicoutOrderAction
{
    public Transform[] destinations;
    public MovementPace moveType;

    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToGoToRandom()
        {
            destinations = destinations,
            movementPace = moveType
        };
    }
}
