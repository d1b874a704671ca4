using System;
using UnityEngine;
using UnityEngine.InputSystem;

public class RebindHelper
{
  /// <summary>
  /// Turns a stored key name into a Key, or Key.None when it cannot be read.
  /// </summary>
  public static Key toKey(string key)
  {
    if (string.IsNullOrEmpty(key))
      return Key.None;
    //single digit first, so it is not read as enum name
    if (key.Length == 1 && key[0] >= '0' && key[0] <= '9')
      return key[0] == '0' ? Key.Digit0 : Key.Digit1 + (key[0] - '1');
    if (char.IsDigit(key[0]))
      return Key.None;//"1text" must not alias Digit1
    //rest is enum names, case free, and whitelisted
    return Enum.TryParse(key, true, out Key k) && Enum.IsDefined(typeof(Key), k) ? k : Key.None;
  }

  /// <summary>
  /// Calls are removed outside the editor, so arguments are not even evaluated in builds.
  /// </summary>
  [System.Diagnostics.Conditional("UNITY_EDITOR")]
  public static void log(string msg, bool warning = false)
  {
    msg = "[rebinder] " + msg;
    if (warning)
      Debug.LogWarning(msg);
    else
      Debug.Log(msg);
  }


  public static bool IsAzerty => Keyboard.current != null && Keyboard.current.qKey.displayName == "A";


  public class Slot
  {
    public string bind, key;
    public Key def;//get check
    public InputAction action;
    /// <summary>
    /// Index of this slot's binding inside action.bindings; for composite parts it points at the
    /// part, not the composite.
    /// </summary>
    public int index;//composite part index

    public string Path
    {
      get
      { //lower to capital or not found
        if (string.IsNullOrEmpty(key))
          return null;// keyboard path, changes on an AZERTY OS
        // Single letters use the display-name path, so a stored "A" follows the letter printed on
        // the OS layout.
        if (key.Length == 1 && char.IsLetter(key[0]))
          return "<Keyboard>/#(" + key.ToUpper() + ")";
        // Anything else is used as a control name, e.g. "space" gives "<Keyboard>/space".
        return "<Keyboard>/" + key;
      }
    }

    public string Display
    {
      get
      {
        if (action == null)
          return key;
        // Once attached, the shown text comes from the action and reflects any applied override.
        return action.GetBindingDisplayString(index);
      }
    }
  }

  //stable Pad indexer equivalent to slot
  public enum Pad { start, back, bNorth, bEast, bSouth, bWest, dNorth, dEast, dSouth, dWest, joyLNorth, joyLEast, joyLSouth, joyLWest, triggerL, triggerR, bumperL, bumperR }

}
