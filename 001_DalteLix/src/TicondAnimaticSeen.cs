/*
 * Condition met once the assigned animatic has been played; with no animatic assigned it stays
 * unmet.
 */
using UnityEngine;
using DalteLix.Tico;

[System.Serializable]
public class TicondAnimaticSeen : Ticond {

    public DataAnimatic animatic;

    protected override bool Satisfied() {
        if (animatic == null) {
            return false;
        }
        return animatic.IsPlayed;
    }
}
