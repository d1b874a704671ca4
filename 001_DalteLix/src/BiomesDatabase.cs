using UnityEngine;


/// <summary>
/// database for all biomes
/// </summary>
[CreateAssetMenu(menuName = "Lanravex/Biomes/(db) miomes", order = 1)]
public class BiomesDatabase : TiniesScriptable
{
    public DataBiome[] biomes;

    /// <summary>
    /// Throws when biomes is empty, because Random.Range(0, 0) returns 0 and index 0 is out of
    /// range.
    /// </summary>
    public DataBiome getRandomBiome() => biomes[Random.Range(0, biomes.Length)];
}
