/*
 * Moves the brain's appearance to the named sorting layer, converted to its layer ID, then
 * completes at once.
 */
using DalteLix.Tico;
using UnityEngine;

[System.Serializable]
public class TicoutOrderToChangeSortingLayer : TicoutOrder
{
    [SortingLayer]
    public string sortingLayerName;

    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        brain.Appearance.SetSortingLayer(SortingLayer.NameToID(sortingLayerName));

        onDone?.Invoke();
    }
}
