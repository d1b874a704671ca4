/*
 * Walks to one of the listed transforms picked at random. An empty array makes the indexing throw.
 */
using UnityEngine;

[System.Serializable]
public class TicoutOrderToGoToRandom : TicoutOrderToGoToAbstract
{
    public Transform[] destinations;

    protected override Transform GetDestination(BrainBase brain)
    {
        return destinations[Random.Range(0, destinations.Length)];
    }
}
