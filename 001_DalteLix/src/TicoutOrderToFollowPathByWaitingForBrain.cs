/*
 * Works like the plain path order, but the meta routine joins path following with waiting on
 * another brain's transform. The wait distance defaults to 3 and cannot be negative. onDone goes
 * to the path routine, so it fires at the last node.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

[System.Serializable]
public class TicoutOrderToFollowPathByWaitingForBrain : TicoutOrderToMove
{
    [Tooltip("The transform whose children are nodes")]
    public Transform path;

    public BrainSelector brainToWaitFor;

    [Min(0)]
    public float distanceFromWhichToWait = 3;

    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        base.OrderTo(brain, onDone);

        KappaController controller = brain.GetConcreteCapacityOfType<KappaController>();

        FollowPathRoutine _FollowRoutine = new()
        {
            path = GetNodes(),

            maxMotion = GetMotion(),

            destinationReached = onDone
        };

        WaitForTransformRoutine _waitForRoutine = new()
        {
            transformToWaitFor = brainToWaitFor.Get().transform,

            distanceFromWhichToWait = distanceFromWhichToWait
        };

        MachinaMetaRoutineComposite routine = new(
            _FollowRoutine,
            _waitForRoutine
        );

        controller.SetMetaRoutine(routine);
    }

    Vector2[] GetNodes()
    {
        Vector2[] result = new Vector2[path.childCount];

        for (int _i = 0; _i < path.childCount; _i++)
        {
            result[_i] = path.GetChild(_i).position;
        }

        // Nodes follow child order, with z dropped.
        return result;
    }
}
