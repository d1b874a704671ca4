/*
 * Visual condition met when the number of landlords with a building reaches the required count;
 * the count from the last check feeds the visual fraction and stringify.
 */
using UnityEngine;

[System.Serializable]
public class TicondLordBuildingCount : TicondVisual {
    public int requiredCount;

    // DEBUG
    private uint buffCount;

    protected override bool Satisfied()
    {
        buffCount = SaveViewEvents.CountLandlordsWithBuilding();
        return buffCount >= requiredCount;
    }

    protected override Transform BuildVisual(TicondVisualBuilder builder)
    {
        return builder.Init().SetSize(DEFAULT_VISUAL_SIZE).AddFrame().AddFraction((int)buffCount, requiredCount).Get();
    }

    public override string stringify()
    {
        return base.stringify() + " required?" + requiredCount + " count?" + buffCount;
    }
}
