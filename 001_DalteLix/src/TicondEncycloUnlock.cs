/*
 * Condition met when the signature is unlocked in the saved encyclopedia view; it fails while no
 * encyclopedia instance exists.
 */
using UnityEngine;
using DalteLix.Tico;

public class TicondEncycloUnlock : Ticond {
    public SignatureEncyclopedia signature;

    protected override bool Satisfied() {
        if (Encyclopedia.Instance == null) {
            return false;
        }

        return SaveViewEncyclopedia.IsUnlocked(signature);
    }
}
