/*
 * Builds a boomerang-throwing order aimed at a required target Transform; the as cast gives null
 * when the object is not a Transform.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;
using UnityEngine;

public class TicoutMakerOrderToThrowBoomerang : FsmStateTicoutOrderAction
{
    [ObjectType(typeof(Transform)), RequiredField]
    public FsmObject target;

    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToThrowBoomerang()
        {
            target = target.Value as Transform,
        };
    }
}
