/*
 * Save feature that persists map fog as PNG bytes together with flags for the biomes discovered.
 * It is reached through SaveDispatcher and pushes the fog bytes into the base map layer of the
 * current map. Missing data is filled at init, and reset clears both fields before reapplying them
 * to the map.
 */
using fwp.save;
using DalteLix.Map;
using UnityEngine;
using static GuardianData;
using MapLayer = DalteLix.Map.BaseMapLayer;

[System.Serializable]
public class MapFogSerializor : GlobalFeature
{
  /// <summary>
  /// Encoded PNG bytes; an empty array stands for no stored fog.
  /// </summary>
  [SerializeField] byte[] pngTexture;
  public EnumFlagUnlock<TinyBiome> biomeDiscovered = null;
  public static MapFogSerializor Instance => SaveDispatcher.Fetch<MapFogSerializor>();
  /// <summary>
  /// Null-conditional: evaluates to null when no map instance exists.
  /// </summary>
  public MapLayer MapLayer => DalteLix.Map.Map.instance?.GetLayerOfType<MapLayer>();
  public void inject(byte[] png)
  {
    // Only stores the bytes; doApplyToMap must be called for the map to show them.
    pngTexture = png;
  }

  public override void reactDeserialization()
  {
    base.reactDeserialization();
  }

  public override void initMissingData()
  {
    if (biomeDiscovered == null)
    {
      biomeDiscovered = new EnumFlagUnlock<TinyBiome>();
    }

    // The map is updated here only when the texture was missing, so an existing save keeps
    // whatever the map already shows.
    if (pngTexture == null)
    {
      pngTexture = new byte[0];
      doApplyToMap();
    }
  }

  public override void resetData()
  {
    pngTexture = new byte[0];
    // Runs after the texture is cleared; doApplyToMap then loads the empty bytes into the layer.
    biomeDiscovered.reset();
    doApplyToMap();
  }

  public void doApplyToMap()
  {
    // With no map the call logs an error and leaves the layer untouched.
    if(DalteLix.Map.Map.instance == null)
    {
      Debug.LogError("can't apply : no map presence");
      return;
    }
    MapLayer.LoadFogTexture(pngTexture);
  }

  public override string stringify()
  {
    string buffer = base.stringify();
    buffer += string.Format("\n texture size[{0}]",pngTexture.Length);
    if (biomeDiscovered == null)
    {
      buffer += "\nbiome discovered null";
    }
    else
    {
      buffer += "\nbiomes discovered: "+biomeDiscovered.stringify();
      // Appends every unlocked biome followed by a comma, e.g. "a,b,", and skips locked ones.
      foreach (TinyBiome item in System.Enum.GetValues(typeof(TinyBiome)))
      {
        buffer += biomeDiscovered.isUnlock(item) ? item.ToString() + "," : string.Empty;
      }
    }
    return buffer;
  }

  public static string dump_map_info()
  {
    string buffer = "[FOG]";
    if(Instance != null)
    {
      buffer += "\n" + Instance.stringify();
    }
    // Unlike doApplyToMap, this reads Map.instance directly with no presence check.
    MapLayer layerBase = DalteLix.Map.Map.instance.GetLayerOfType<MapLayer>();
    if (layerBase != null)
    {
      buffer += "\n[MAP.BASE]";
      buffer += "\n" + layerBase.stringify();
    }
    return buffer;
  }


}
