/*
 * Replays saved map progress onto the map once a save exists: the fog first, then the
 * cartographer's discovered and hinted areas, then every biome the fog save marks discovered.
 */
using System.Collections;
using DalteLix.Map;
using UnityEngine;

public class MapSerialization : TiniesObject {
    protected override IEnumerator execDelayedSetup() {
        yield return base.execDelayedSetup();

        // Delayed setup waits here until a save is loaded.
        yield return new WaitUntil(() => { return SaveMgr.HasSave; });
    }
    protected override void setupDelayed() {
        base.setupDelayed();
        doApplySave();
    }

    public void doApplySave() {
        MapFogSerializor.Instance .doApplyToMap();
        injectMapProgress();
    }

    void injectMapProgress() {
        var map = Map.instance;
        if (map == null) { return; }

        foreach (var area in GlobalCartographer.Instance.Discovered) {
            map.RevealCartoWalkable(area);
        }
        foreach (var area in GlobalCartographer.Instance.Hinted) {
            map.RevealObsHints(area);
        }

        var biomes = System.Enum.GetValues(typeof(TinyBiome));
        var labels = map.GetLayerOfType<LabelsMapLayer>();
        // Starts at 1 to skip the enum's zero value and casts each index to TinyBiome, which
        // assumes consecutive values from 0.
        for(int i = 1; i < biomes.Length; ++i) {
            TinyBiome biome = (TinyBiome)i;
            if (MapFogSerializor.Instance.biomeDiscovered.isUnlock(biome)) {
                map.RevealBiome(biome.ToString());
            }
        }

    }

}
