/*
 * Sets the brain's group color feedback, if its feedback proxy has one, then completes.
 */
using DalteLix.Tico;
using UnityEngine;

[System.Serializable]
public class TicoutOrderToSetColor : TicoutOrder
{
    public Color color;

    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        GroupColorFeedback groupColorFeedback = brain.GetConcreteCapacityOfType<KappaFeedbacksProxy>()?.GetFeedbackOfType<GroupColorFeedback>();
        groupColorFeedback?.SetColor(color);

        onDone?.Invoke();
    }
}
