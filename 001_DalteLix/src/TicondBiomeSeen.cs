/*
 * Condition met once save events record the serialized biome as discovered.
 */
using UnityEngine;
using DalteLix.Tico;

[System.Serializable]
public class TicondBiomeSeen : Ticond {
    [SerializeField] private TinyBiome biome;

    protected override bool Satisfied()
    {
        return SaveViewEvents.HasDiscoveredBiome(biome);
    }
}
