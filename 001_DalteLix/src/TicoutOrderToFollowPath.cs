/*
 * Sends a brain along a path built from a transform's children, as its meta routine. onDone goes
 * to the routine, so it fires when the end is reached, not when this method returns.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

[System.Serializable]
public class TicoutOrderToFollowPath : TicoutOrderToMove
{
    [Tooltip("The transform whose children are nodes")]
    public Transform path;

    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        base.OrderTo(brain, onDone);

        KappaController controller = brain.GetConcreteCapacityOfType<KappaController>();

        FollowPathRoutine routine = new()
        {
            path = GetNodes(),

            maxMotion = GetMotion(),

            destinationReached = onDone
        };

        controller.SetMetaRoutine(routine);
    }

    /// <summary>
    /// Nodes follow child order, and each position's z is dropped when it is turned into a Vector2.
    /// </summary>
    Vector2[] GetNodes()
    {
        Vector2[] result = new Vector2[path.childCount];

        for (int _i = 0; _i < path.childCount; _i++)
        {
            result[_i] = path.GetChild(_i).position;
        }

        return result;
    }
}
