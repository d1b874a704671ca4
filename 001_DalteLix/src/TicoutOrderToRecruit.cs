/*
 * Has the brain recruit within a reach that defaults to 20, silently by default, then completes at
 * once.
 */
using DalteLix.Tico;
using UnityEngine;

[System.Serializable]
public class TicoutOrderToRecruit : TicoutOrder
{
    [Min(0)]
    public float callReach = 20;

    public bool silently = true;

    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        brain.GetConcreteCapacityOfType<KappaToRecruit>()?.RecruitWithin(callReach, silently);

        onDone?.Invoke();
    }
}
