/*
 * Walks the brain to one transform set in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class TicoutOrderToGoTo : TicoutOrderToGoToAbstract
{
    public Transform destination;

    protected override Transform GetDestination(BrainBase brain)
    {
        return destination;
    }
}
