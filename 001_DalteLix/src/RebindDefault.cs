/*
 * Built-in profile and reset target. The constructor creates eighteen slots with hardcoded key
 * strings plus a fixed Key in def, and registers them in the slots array in the same order as the
 * Pad enum. load then overlays whatever bindings.keys in streaming assets provides, so a hardcoded
 * key remains only for binds that file leaves out.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;

//read only, The reset target
public class RebindDefault : Rebind
{
  /// <summary>
  /// The same file name is used for the user profile, only in another folder.
  /// </summary>
  public const string fileName = "bindings.keys";
  public static string DefaultFile => Path.Combine(Application.streamingAssetsPath, fileName);
  public RebindDefault()
  {
    //defaults are plain strings, nothing to resolve, so you can read them before it exists
    // ── Start / Back ──
    start =new RebindHelper.Slot(){bind= "start", key= "escape",     def= Key.Escape};
    back =new RebindHelper.Slot(){bind = "back", key = "tab", def = Key.Tab};
    // ── BUTTONS  diamond layout, ABXY N/E/S/W ──
    bNorth =new RebindHelper.Slot(){bind = "bNorth", key = "V", def = Key.V};
    bEast =new RebindHelper.Slot(){bind = "bEast", key = "X", def = Key.X};
    bSouth =new RebindHelper.Slot(){bind = "bSouth", key = "space", def = Key.Space};
    bWest =new RebindHelper.Slot(){bind = "bWest", key = "C", def = Key.C};
    // ── DPAD  Z / D / S / Q ──
    dNorth =new RebindHelper.Slot(){bind = "dNorth", key = "Z", def = Key.Z};
    dEast =new RebindHelper.Slot(){bind = "dEast", key = "D", def = Key.D};
    dSouth =new RebindHelper.Slot(){bind = "dSouth", key = "S", def = Key.S};
    dWest =new RebindHelper.Slot(){bind = "dWest", key = "Q", def = Key.Q};
    // ── LEFT JOYSTICK  arrow keys ──
    joyLNorth =new RebindHelper.Slot(){bind = "joyLNorth", key = "upArrow", def = Key.UpArrow};
    joyLEast =new RebindHelper.Slot(){bind = "joyLEast", key = "rightArrow", def = Key.RightArrow};
    joyLSouth =new RebindHelper.Slot(){bind = "joyLSouth", key = "downArrow", def = Key.DownArrow};
    joyLWest =new RebindHelper.Slot(){bind = "joyLWest", key = "leftArrow", def = Key.LeftArrow};
    // ── TRIGGERS / BUMPERS ──
    triggerL =new RebindHelper.Slot(){bind = "triggerL", key = "A", def = Key.A};
    triggerR =new RebindHelper.Slot(){bind = "triggerR", key = "E", def = Key.E};
    bumperL =new RebindHelper.Slot(){bind = "bumperL", key = "T", def = Key.T};
    bumperR =new RebindHelper.Slot(){bind = "bumperR", key = "R", def = Key.R};
    //registry
    slots = new RebindHelper.Slot[] {
      start,back,
      bNorth, bEast, bSouth, bWest,
      dNorth, dEast, dSouth, dWest,
      joyLNorth, joyLEast, joyLSouth, joyLWest,
      triggerL, triggerR, bumperL, bumperR
    };
  }

  public override string stringify() => "SA file: " + DefaultFile + (System.IO.File.Exists(DefaultFile) ? "" : " (missing)") + "\n" + base.stringify();

  /// <summary>
  /// An empty map, from a missing or empty file, only warns in the editor. apply then changes
  /// nothing, so the hardcoded keys stand. The method is virtual so the user profile can call it
  /// first and lay its own file on top.
  /// </summary>
  public virtual void load()
  {
    Dictionary<string, string> map = read(DefaultFile);
    if (map.Count == 0)
      RebindHelper.log($"default profile {DefaultFile} missing or empty, keeping hardcoded keys", true);
    apply(map);
  }
}
