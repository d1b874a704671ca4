/*
 * Condition on a signature array: without OR every signature must be in the encyclopedia, and with
 * OR one is enough. Each mode returns as soon as its answer is known.
 */
using UnityEngine;
using DalteLix.Tico;

[System.Serializable]
public class TicondHasEncyclopedicItems : Ticond
{
    public SignatureEncyclopedia[] signatures;
    public bool OR;

    protected sealed override bool Satisfied()
    {
        foreach (var need in signatures)
        {
            var contained = Encyclopedia.Instance.Contains(need);
            if (!OR)
            {
                if (!contained)
                {
                    return false;
                }
            }
            else
            {
                if (contained)
                {
                    return true;
                }
            }
        }

        // An empty array passes without OR and fails with it.
        if (OR)
        {
            return false;
        }
        return true;
    }
}
