/*
 * Condition met when the encyclopedia contains the giga signature; stringify adds the giga to the
 * base text, or -none- when it is unset.
 */
using UnityEngine;
using DalteLix.Tico;

// SPE : petit tico pour attaquer un giga
[System.Serializable]
public class TicondGigaCrossed : Ticond
{
    public SignatureGiga giga;

    protected override bool Satisfied()
    {
        return Encyclopedia.Instance.Contains(giga);
    }

    public override string stringify()
    {
        return base.stringify() + "\ngiga:" + (giga != null ? giga.ToString() : "-none-");
    }
}
