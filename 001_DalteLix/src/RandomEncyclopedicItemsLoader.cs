/*
 * Feeds EncyclopedicItemsLoader through GetRandomItems, which returns an empty array. Beside it
 * are sample trinket names, biomes and descriptions, helpers that pick one random array element,
 * and trinket sprites that load lazily.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RandomEncyclopedicItemsLoader : EncyclopedicItemsLoader<SignatureEncyclopedia>
{
    private Sprite[] _icons;
    private Sprite[] icons
    {
        get
        {
            if (_icons == null)
            {
                // Loads every GameObject under Resources/trinket once, taking the sprite of the
                // first SpriteRenderer in each hierarchy; later reads reuse this cached array.
                _icons = Resources.LoadAll<GameObject>("trinket").Select(x => { return x.GetComponentInChildren<SpriteRenderer>().sprite; }).ToArray();
            }
            return _icons;
        }
    }

    private string[] trinkets = { "clay", "cob", "rock", "strawberry", "wood" };
    private TinyBiome[] biomes = { TinyBiome.forest, TinyBiome.swamp, TinyBiome.desert };
    private string[] descriptions = { "This is a small description of a simple object", "This is quite a complex description. As you can see i have a lot to say about this object.\r\n\r\nI need a lot more than one line to make a complete and precise and perfect description of this magnificant object." };

    private T SelectRandomAmongst<T>(T[] items) where T : System.Enum
    {
        // Integer Random.Range excludes its upper bound, so 3 biomes give index 0, 1 or 2; an
        // empty array throws.
        return items[UnityEngine.Random.Range(0, items.Length)];
    }
    private System.Enum SelectRandomAmongst(System.Enum[] items)
    {
        return items[UnityEngine.Random.Range(0, items.Length)];
    }
    private int SelectRandomAmongst(int[] items)
    {
        return items[UnityEngine.Random.Range(0, items.Length)];
    }
    private object SelectRandomAmongst(object[] items)
    {
        return items[UnityEngine.Random.Range(0, items.Length)];
    }

    protected override SignatureEncyclopedia[] GetRandomItems()
    {
        return new List<SignatureEncyclopedia> { }.ToArray();
    }
}
