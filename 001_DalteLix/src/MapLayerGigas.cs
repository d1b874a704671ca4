/*
 * Icon layer that refreshes every listed giga icon each time the map opens, after the base layer's
 * opening.
 */
using DalteLix.Map;
using UnityEngine;

public class MapLayerGigas : IconsMapLayer {
    [SerializeField] MapGiga[] gigas;

    public override void OnMapOpening() {
        base.OnMapOpening();

        foreach (var giga in gigas) {
            giga.evalPresence();
        }
    }
}
