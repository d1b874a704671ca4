/*
 * Condition met when the frog is completed; the visual shows a fly icon with the frog's eaten
 * count over the flies it must eat.
 */
using UnityEngine;

[System.Serializable]
public class TicondFrog : TicondVisual {
    public OisterFrog frog;

    protected override Transform BuildVisual(TicondVisualBuilder builder)
    {
        return builder.Init().SetSize(Vector2.one).AddIcon("fly").AddCollectableFraction(frog.NbEaten, frog.nbrFliesToEat).Get();
    }
    protected override bool Satisfied() {
        return frog.IsCompleted;
    }
}
