/*
 * Builds a teleport order to a required destination Transform, with a resetState flag that
 * defaults to true.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class TicoutMakerOrderToTeleport : FsmStateTicoutOrderAction
{
    [ObjectType(typeof(Transform)), RequiredField]
    public FsmObject destination;
    public FsmBool resetState = true;

    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToTeleport()
        {
            destination = destination.Value as Transform,
            resetState = resetState.Value,
        };
    }
}
