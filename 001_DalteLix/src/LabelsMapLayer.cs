/*
 * Shows the localized name of each biome on the map, keeping a label visible only once the fog
 * save marks that biome discovered.
 */
using DalteLix.Map;
using TMPro;
using UnityEngine;

public class LabelsMapLayer : MapLayer {

    [Tooltip("must match index of enum <TinyBiome>")]
    public TextMeshPro[] labels;

    public override void OnMapOpening() {
        base.OnMapOpening();
        foreach (var label in labels) {
            if (label == null) { continue; }
            setBiomeLabel(label);
        }
    }
    void setBiomeLabel(TextMeshPro txt) {
        // The label's GameObject name must be a TinyBiome name; Enum.Parse throws otherwise.
        TinyBiome biome = System.Enum.Parse<TinyBiome>(txt.transform.name);
        var found = TiniesLocalizationQuery.extractBiome(biome);
        txt.SetText(found);
        txt.gameObject.SetActive(MapFogSerializor.Instance.biomeDiscovered.isUnlock(biome));
    }
    public override void OnMapAreaReveal(string area) {
        // Only an area whose name matches a direct child label refreshes that label.
        Transform found = transform.Find(area);
        if (found != null) {
            setBiomeLabel(found.GetComponent<TextMeshPro>());
        }
    }
}
