using UnityEngine;
using DalteLix.Tico;

// SPE : petit tico pour attaquer un giga
[System.Serializable]
public class TicondGigaSeen : Ticond {
    public SignatureGiga giga;

    protected override bool Satisfied()
    {
        // Needs both a save entry and its seen flag; a missing entry means unseen.
        var data = SaveViewEncyclopedia.GetData(giga.Identity);
        return data != null && data.seen;
    }
}
