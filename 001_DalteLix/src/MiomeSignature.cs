/*
 * Identifies an object by an area id (miome) plus an optional instance suffix, joined and cached
 * as "miome@suffix". The cache is rebuilt only when it is empty or a rebuild is requested.
 * injectSuffix and overrideSUID force a rebuild and clear empties the cache, but injectMiomeUid,
 * clearMiome and direct field edits leave the old value in place. The miome comes from a scene
 * name's first two underscore-separated parts, and the biome is the part before the first
 * underscore.
 */
using System.Text;
using UnityEngine;
using static UnityEngine.Debug;

[System.Serializable]
public class MiomeSignature
{
  public const char _scene_separator = '_';
  /// <summary>
  /// Not serialized, so after deserialization it is empty and the next GetSUIDBuffered call
  /// rebuilds it.
  /// </summary>
  [System.NonSerialized] string _buffFUID;
  [MiomeStringPicker] public string miome;
  public string instanceSuffix;
  static char[] alphab = "abcdefghijklmnopqrstuvwxyz".ToCharArray();
  static char[] numbers = "1234567890".ToCharArray();

  

  public bool HasBuffedValue()
  {
    return !string.IsNullOrEmpty(_buffFUID);
  }

  public string GetSUIDBuffered(bool regenerate = false)
  {
    if (regenerate || string.IsNullOrEmpty(_buffFUID))
    {
      _buffFUID = string.Empty;
      if (!string.IsNullOrEmpty(miome))
      {
        _buffFUID += miome;
      }

      if (!string.IsNullOrEmpty(instanceSuffix))
      {
        _buffFUID = _buffFUID + "@" + instanceSuffix;
      }
    }
    return _buffFUID;
  }

  public string Biome
  {
    get
    {
      if (string.IsNullOrEmpty(miome))
      {
        return string.Empty;
      }
      return miome.Split('_')[0];
    }
  }

  public bool HasMiome => !string.IsNullOrEmpty(miome);
  public bool HasSuffix => !string.IsNullOrEmpty(instanceSuffix);

  public bool isMiome(UnityEngine.SceneManagement.Scene scene)
  {
    // Compares the two-part id, so scene "forest_03_night" matches miome "forest_03".
    return MiomeSignature.extractBiomeMiomeUid(scene.name) == miome;
  }

  public bool isMiome(string oMiome)
  {
    return oMiome == miome;
  }

  public string overrideSUID(string suid)
  {
    if (string.IsNullOrEmpty(suid))
    {
      UnityEngine.Debug.LogError("can't override with empty suid");
      return string.Empty;
    }

    if (!suid.Contains("@"))
    {
      UnityEngine.Debug.LogError("can't override with suid:" + suid + ", should be MIOME@SUFFIX");
      return string.Empty;
    }

    // Only the first two parts are used, so any text after a second "@" is dropped; an empty part
    // before "@" keeps the current miome.
    var p = suid.Split("@");
    if (!string.IsNullOrEmpty(p[0]))
    {
      miome = p[0];
    }

    instanceSuffix = p[1];
    return GetSUIDBuffered(true);
  }

  /// <summary>
  /// Returns an empty string when nothing is found, otherwise space-prefixed tags; when there is no
  /// suffix, " missing:suffix" is always added. If the scene is loaded and its name lacks the
  /// miome, " miome:wrong" is returned on its own and the earlier tags are discarded.
  /// </summary>
  public string sanityCheck(TiniesMiomeObject mio)
  {
    if (mio == null)
    {
      return "mio:null";
    }

    string err = string.Empty;
    if (!HasSuffix)
    {
      if (string.IsNullOrEmpty(miome))
      {
        err += " missing:miome";
      }

      if (string.IsNullOrEmpty(instanceSuffix))
      {
        err += " missing:suffix";
      }
    }
    if (mio.gameObject.scene.isLoaded)
    {
      if (!mio.gameObject.scene.name.Contains(miome))
      {
        return " miome:wrong";
      }
    }

    return err;
  }

  public void clearMiome()
  {
    miome = string.Empty;
  } 

  public void clear()
  {
    if (!string.IsNullOrEmpty(miome))
    {
      miome = string.Empty;
    }

    if (!string.IsNullOrEmpty(instanceSuffix))
    {
      instanceSuffix = string.Empty;
    }

    _buffFUID = null;
  }


  /// <summary>
  /// Returns true only when the miome changed; the cached id is not refreshed.
  /// </summary>
  public bool injectMiomeUid(string sceneName)
  {
    string newMiome = extractBiomeMiomeUid(sceneName);
    if (this.miome != newMiome)
    {
      this.miome = newMiome;
      return true;
    }
    return false;
  }

  public void injectSuffix(string newSuffix)
  {
    this.instanceSuffix = newSuffix;
    GetSUIDBuffered(true);
  }

  public bool injectScene(UnityEngine.SceneManagement.Scene scene)
  {
    return injectMiomeUid(scene.name);
  }

  public void regenSuffix()
  {
    injectSuffix(MiomeSignature.generateSuffix());
  }

  /// <summary>
  /// For example "forest&amp;forest_03@abc1234xyz", where the biome comes first.
  /// </summary>
  public string stringify()
  {
    string stringy = Biome + "&" + miome;
    if (!string.IsNullOrEmpty(instanceSuffix))
    {
      stringy += "@" + instanceSuffix;
    }
    return stringy;
  }

  public static string extractBiomeUid(string buid)
  {
    if (!BiomeHandle.isRegionMiome(buid))
    {
      return "~";
    }
    return buid.Split(MiomeSignature._scene_separator)[0];
  }

  public static string extractBiomeMiomeUid(string sceneName)
  {
    if (string.IsNullOrEmpty(sceneName))
    {
      Debug.LogError("no scene name given to extract miome ?");
      return string.Empty;
    }

    // For example "forest_03_night" gives "forest_03", and a name with no underscore is returned
    // whole.
    var buid = sceneName.Split("_");
    if (buid.Length == 0)
    {
      Debug.LogWarning("malformed scene name ? " + sceneName);
      return string.Empty;
    }
    if (buid.Length == 1)
    {
      return sceneName;
    }

    return buid[0] + "_" + buid[1];
  }

  /// <summary>
  /// Builds three letters, four digits and three letters, such as "kqz4821mab"; the int overload of
  /// Range excludes its upper bound, so every index stays inside its array.
  /// </summary>
  public static string generateSuffix()
  {
    var sb = new System.Text.StringBuilder();
    sb.Append(alphab[UnityEngine.Random.Range(0, alphab.Length)]);
    sb.Append(alphab[UnityEngine.Random.Range(0, alphab.Length)]);
    sb.Append(alphab[UnityEngine.Random.Range(0, alphab.Length)]);
    sb.Append(numbers[UnityEngine.Random.Range(0, numbers.Length)]);
    sb.Append(numbers[UnityEngine.Random.Range(0, numbers.Length)]);
    sb.Append(numbers[UnityEngine.Random.Range(0, numbers.Length)]);
    sb.Append(numbers[UnityEngine.Random.Range(0, numbers.Length)]);
    sb.Append(alphab[UnityEngine.Random.Range(0, alphab.Length)]);
    sb.Append(alphab[UnityEngine.Random.Range(0, alphab.Length)]);
    sb.Append(alphab[UnityEngine.Random.Range(0, alphab.Length)]);
    return sb.ToString();
  }
}
