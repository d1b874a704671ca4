/*
 * Writes the localized content into the tutorial text whenever localization refreshes, if that
 * text is assigned.
 */
using TMPro;
using UnityEngine;

public class TiniesLocalizationStaticTuto : TiniesLocalizationStatic {
    [SerializeField] private TextMeshPro txt_forTuto;

    public override void onLocalization() {
        if (txt_forTuto != null) {
            txt_forTuto.SetText(Content);
        }
    }
}
