/*
 * Resolves the tiny's KappaCircusProxy capacity and marks it recruitable or unrecruitable. A
 * missing brain or a missing capacity ends the step with no change.
 */
using System;
using DalteLix.Tico;
using DalteLix.Singleton;

[Serializable]
public class TicoutSetTinyRecruitable : Ticout {
    public BrainSelector tiny;
    public bool value;

    public override void Execute(Action onDone) {
        var brain = tiny.Get();
        if (brain == null)
        {
            onDone?.Invoke();
            return;
        }
        
        var kappa = brain.GetConcreteCapacityOfType<KappaCircusProxy>();
        if (kappa == null)
        {
            onDone?.Invoke();
            return;
        }
        
        if (value) {
            kappa.MarkAsRecruitable();
        } else {
            kappa.MarkAsUnrecruitable();
            // Turning recruitment off also calls Quit on the capacity, after marking it
            // unrecruitable.
            kappa.Quit();
        }
        
        onDone?.Invoke();
    }
}
