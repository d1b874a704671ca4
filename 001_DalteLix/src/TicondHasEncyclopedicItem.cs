/*
 * Condition met when the encyclopedia contains the signature; an unset signature logs a warning
 * and fails.
 */
using UnityEngine;
using DalteLix.Tico;

[System.Serializable]
public class TicondHasEncyclopedicItem : Ticond
{
    public SignatureEncyclopedia signature;

    protected sealed override bool Satisfied()
    {
        if (signature == null) {
            Debug.LogWarning("no signature given for this condition ?");
            return false;
        }
        return Encyclopedia.Instance.Contains(signature);
    }
}
