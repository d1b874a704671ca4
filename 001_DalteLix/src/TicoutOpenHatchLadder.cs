/*
 * Opens the assigned hatch ladder's hatch and completes immediately after.
 */
using System;
using DalteLix.Tico;

[Serializable]
public class TicoutOpenHatchLadder : Ticout
{
    public OisterHatchLadder hatchLadder;

    public override void Execute(Action onDone) {
        hatchLadder.openHatch();
        onDone?.Invoke();
    }
}
