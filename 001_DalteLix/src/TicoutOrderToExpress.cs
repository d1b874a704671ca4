/*
 * Has the brain express a clone of the configured phyla for a duration that cannot be negative.
 * Brains without the express capacity skip this step.
 */
using DalteLix.Phyla;
using DalteLix.Tico;
using UnityEngine;

[System.Serializable]
public class TicoutOrderToExpress : TicoutOrder
{
    [SerializeField, SerializeReference, SubclassSelector]
    public Phyla toExpress;

    [Min(0)]
    public float duration;
    
    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {   
        KappaToExpress kappaToExpress = brain.GetConcreteCapacityOfType<KappaToExpress>();
        kappaToExpress?.Express(toExpress.Clone(), duration);

        onDone?.Invoke();
    }
}
