/*
 * Biome list for the map and a helper that turns a biome into a shader coordinate.
 */
using UnityEngine;

public class MapStatics : MonoBehaviour {
    public enum MapBiome {
        none     =  0,
        village     ,
        forest      ,
        swamp       ,
        canopy      ,
        desert      ,
        junkyard    ,
        abyss       ,
        a           ,
        b           ,
    }

    public static float GetShaderProjection(MapBiome biome) {
        // Gives the center of the biome's slot among all enum values: with 10 values, village (1)
        // gives 0.1 * 1.5 = 0.15.
        return 1f  / (System.Enum.GetValues(typeof(MapBiome)).Length * 1f) * ((int)biome + .5f);
    }
}
