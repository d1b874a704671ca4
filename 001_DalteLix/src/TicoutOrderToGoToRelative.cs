/*
 * Walks the brain to a point offset from where it stands, through a dispensed transform that is
 * recycled on arrival. For example, a brain at (3,1) with offset (2,0) heads to (5,1).
 */
using DalteLix.Singleton;
using UnityEngine;

[System.Serializable]
public class TicoutOrderToGoToRelative : TicoutOrderToGoToAbstract
{
    public Vector2 relativeToBrainDestinationPoint;

    protected override Transform GetDestination(BrainBase brain)
    {
        Transform _destination = SingletonMono<TransformDispenser>.instance.Get();
        _destination.position = brain.position + relativeToBrainDestinationPoint;

        return _destination;
    }

    protected override bool DestinationIsRecyclabe()
    {
        return true;
    }
}
