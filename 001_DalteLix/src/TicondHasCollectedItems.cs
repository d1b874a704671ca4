/*
 * Visual condition on several encyclopedia signatures: the check needs all of them found, or only
 * one when OR is set. The visual shows the summed saved quantities over the summed unlock
 * quantities.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TicondHasCollectedItems : TicondVisual
{
    public SignatureEncyclopedia[] signatures;
    public bool OR;
    public string iconName;

    int currQuantity;
    int needQuantity;

    protected override Transform BuildVisual(TicondVisualBuilder builder)
    {
        // The totals are recomputed only here, so they reflect the moment the visual is built.
        Count();
        return builder.Init().SetSize(Vector2.one).AddIcon(iconName).AddCollectableFraction(currQuantity, needQuantity).Get();
    }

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

    void Count()
    {
        currQuantity = 0;
        needQuantity = 0;
        for (int i = 0; i < signatures.Length; i++)
        {
            var data = SaveViewEncyclopedia.GetData(signatures[i].Identity);
            // Missing save data adds nothing collected, but its unlock quantity still counts:
            // saved 2 and none, each needing 3, shows 2/6.
            currQuantity += data == null ? 0 : data.quantity;
            needQuantity += signatures[i].unlockQuantity;
        }
    }
}
