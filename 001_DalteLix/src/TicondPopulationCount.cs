/*
 * Visual condition met when the saved giga population count reaches the required count; the count
 * from the last check feeds the tinies fraction visual.
 */
using UnityEngine;

[System.Serializable]
public class TicondPopulationCount : TicondVisual
{
    public int requiredCount;

    // DEBUG
    int lastCount;

    protected override bool Satisfied()
    {
        lastCount = Count();
        return lastCount >= requiredCount;
    }

    protected override Transform BuildVisual(TicondVisualBuilder builder)
    {
        return builder.Init().SetSize(Vector2.one).AddTiniesFraction(lastCount, requiredCount).Get();
    }

    int Count() {
        return (int)SaveViewEvents.CountPopulationGiga();
    }

    public override string stringify()
    {
        var txt = base.stringify();
        // Outside play mode stringify returns only the base text, because lastCount is set only by
        // Satisfied.
        if (!Application.isPlaying)
        {
            return txt;
        }

        txt += " required:" + requiredCount;
        txt += " last:" + lastCount;

        return txt;
    }
}
