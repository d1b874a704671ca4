/*
 * Builds a look-at order toward a required target Transform; an object that is not a Transform
 * gives a null target.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class TicoutMakerOrderToLookAt : FsmStateTicoutOrderAction
{
    [ObjectType(typeof(Transform)), RequiredField]
    public FsmObject target;

    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToLookAt()
        {
            target = target.Value as Transform,
        };
    }
}
