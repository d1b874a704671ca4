/*
 * Stores power upgrade flags in PlayerPrefs as 1 or 0 under "save_v2_" plus the enum name. Any
 * stored value other than 1, including a missing key, reads as false.
 */
using UnityEngine;

public static class SavePprefs
{
  public const string pref_power_v2 = "save_v2";

  [System.Obsolete]
  public static void setPowerUpg(GameplayFeaturePower pwr, bool v)
  {
    setBool(pref_power_v2 + "_" + pwr.ToString(), v);
  }
  [System.Obsolete]
  public static bool getPwrUpg(GameplayFeaturePower pwr)
  {
    return getBool(pref_power_v2 + "_" + pwr.ToString());
  }

  static void setBool(string ppref, bool v = false)
  {
    PlayerPrefs.SetInt(ppref, v ? 1 : 0);
  }

  static bool getBool(string ppref)
  {
    return PlayerPrefs.GetInt(ppref, 0) == 1;
  }
}
