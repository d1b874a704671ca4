/*
 * Holds a profile's binding slots and the logic both profiles share. It parses a bind=key text
 * file into a map, copies those keys into slots by bind name, and pushes each slot's keyboard path
 * onto its action as a binding override. A subclass must fill the slots array before any of these
 * methods run.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.InputSystem;

//shared state
public class Rebind
{
  public RebindHelper.Slot[] slots;
  public RebindHelper.Slot start, back;
  public RebindHelper.Slot bNorth, bEast, bSouth, bWest;
  public RebindHelper.Slot dNorth, dEast, dSouth, dWest;
  public RebindHelper.Slot joyLNorth, joyLEast, joyLSouth, joyLWest;
  public RebindHelper.Slot triggerL, triggerR, bumperL, bumperR;

  /// <summary>
  /// Exact, case-sensitive name match. The first slot with that name wins, and null means there is
  /// no such bind.
  /// </summary>
  public RebindHelper.Slot get(string bind)
  {
    for (int i = 0; i < slots.Length; i++)
      if (slots[i].bind == bind)
        return slots[i];
    return null;
  }

  public RebindHelper.Slot get(RebindHelper.Pad pad) => get(pad.ToString());
  /// <summary>
  /// Ordinal and case-blind, so "v" and "V" count as the same key.
  /// </summary>
  public static bool same(string a, string b) => string.Equals(a, b, System.StringComparison.OrdinalIgnoreCase);
  public void refresh()
  {
    // Slots never given an action are skipped. The others get their current key's path at their
    // own binding index.
    for (int i = 0; i < slots.Length; i++)
      if (slots[i].action != null)
        slots[i].action.ApplyBindingOverride(slots[i].index, slots[i].Path);
  }

  //copy the keys read from a file into the matching slots
  protected void apply(Dictionary<string, string> map)
  {
    // Only keys present in the map change. A slot missing from the file keeps whatever key it
    // already had.
    for (int i = 0; i < slots.Length; i++)
      if (map.TryGetValue(slots[i].bind, out string key))
        slots[i].key = key;
    foreach (string k in map.Keys)
      if (get(k) == null)
        RebindHelper.log($"file has unknown bind '{k}', ignored");
  }

  //same little file format both profiles use: bind=key, // comments
  protected static Dictionary<string, string> read(string file)
  {
    // A missing file and an unreadable file both give an empty map, the same as an empty file.
    var map = new Dictionary<string, string>();
    if (!System.IO.File.Exists(file))
      return map;
    string[] lines;
    try
    {
      lines = System.IO.File.ReadAllLines(file);
    }
    catch (System.Exception)
    {
      return map;
    }
    foreach (string raw in lines)
    {
      string line = raw.Trim();
      if (line.Length == 0 || line.StartsWith("//"))
        continue;
      int eq = line.IndexOf('=');
      // Skips lines with no '=' or an empty name. "bNorth = V" gives bind "bNorth" and key "V",
      // and a later line for the same bind overwrites an earlier one.
      if (eq <= 0)
        continue;
      string bind = line.Substring(0, eq).Trim();
      string key = line.Substring(eq + 1).Trim();
      // An empty value such as "bNorth=" is dropped, so that slot keeps its previous key.
      if (key.Length > 0)
        map[bind] = key;
    }
    return map;
  }

  //overridable -> show both profiles while testing
  public virtual string stringify()
  {
    var sb = new StringBuilder();
    sb.AppendLine(GetType().Name + " (" + (slots?.Length ?? 0) + " slots)");
    if (slots == null)
      return sb.ToString();
    for (int i = 0; i < slots.Length; i++)
    {
      string act = slots[i].action != null ? slots[i].action.name + "[" + slots[i].index + "]" : "no action";
      sb.AppendLine("  " + slots[i].bind + " = " + slots[i].key + " | " + slots[i].Path + " | " + act + " | " + slots[i].Display);
    }
    return sb.ToString();
  }

  public void copyFrom(Rebind defaults)
  {
    for (int i = 0; i < slots.Length; i++)
    {
      // Slots are matched by bind name. Only the key is copied; the slot's action and index stay
      // as they were.
      RebindHelper.Slot d = defaults.get(slots[i].bind);
      if (d != null)
        slots[i].key = d.key;
    }
  }
}
