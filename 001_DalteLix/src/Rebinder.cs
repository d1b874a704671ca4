/*
 * Joins the two profiles to the critter actions. The constructor loads defaults and the user file,
 * then, with the action map off, adds one keyboard binding per slot beside the existing ones. It
 * records in each slot the action and binding index it owns. Interactive rebinding reuses those
 * indices, swaps a key taken by another slot, saves, and rebuilds the def-to-key table that lookup
 * reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem;

//call when initializing the input script
public class Rebinder
{

  TiniesInputUniversalMapping.CritterActions actions;
  InputActionRebindingExtensions.RebindingOperation op;

  /// <summary>
  /// Indexed by the Key value of a slot's def, holding the key that slot is bound to now.
  /// </summary>
  Key[] table;//get

  public readonly RebindDefault defaults = new RebindDefault();
  public readonly RebindCustom current = new RebindCustom();




  public RebindHelper.Slot[] Slots => current.slots;

  public bool HasCustom => RebindCustom.HasFile;

  public Rebinder(TiniesInputUniversalMapping.CritterActions c)
  {
    actions = c;
    // Keys must be loaded before assign, which reads each slot's Path once when adding bindings.
    defaults.load();
    current.load();

    InputActionMap map = actions.buttonStart.actionMap;
    assigned.Add(map);

    bool wasEnabled = map.enabled; // var not static ok
    if (wasEnabled)
      map.Disable();

    assign();
    buildLookup();

    if (wasEnabled)
      map.Enable();
  }

  public RebindHelper.Slot get(RebindHelper.Pad pad) => current.get(pad);

  /// <summary>
  /// Unknown or out-of-range keys give Key.None. With bNorth rebound to "B", lookup(Key.V) returns
  /// Key.B.
  /// </summary>
  public Key lookup(Key def)
  {
    int i = (int)def;
    return table != null && i > 0 && i < table.Length ? table[i] : Key.None;
  }


  //build table of "def" lookup to key
  void buildLookup()
  {
    int max = 0;
    foreach (Key k in Enum.GetValues(typeof(Key)))
      max = Math.Max(max, (int)k);
    if (table == null)
      table = new Key[max + 1];
    // The table is allocated once at the largest Key value plus one, and cleared on every rebuild
    // so an old mapping cannot linger.
    Array.Clear(table, 0, table.Length);
    foreach (RebindHelper.Slot s in Slots)
    {
      if (s.def == Key.None)
        continue; //unknown key, the static one wins
      Key key = RebindHelper.toKey(s.key);
      table[(int)s.def] = key;
    }
  }

  //key differs from default  -> true
  public bool IsRebound(RebindHelper.Slot s)
  {
    RebindHelper.Slot def = defaults.get(s.bind);
    return def != null && !Rebind.same(def.key, s.key);
  }

  //back to the defaults, frees unbound keys (e.g azerty), saves
  public void resetToDefaults()
  {
    cancelRebind();
    current.reset(defaults);
    current.refresh();
    buildLookup();
  }

  //a key already used by another slot gets swapped to this slot's old key
  public void rebind(RebindHelper.Pad pad, Action onDone = null)
  {
    RebindHelper.Slot s = current.get(pad); if (s == null || s.action == null)
      return;
    cancelRebind();
    //the polling wants its own map off
    InputActionMap map = s.action.actionMap;
    bool wasEnabled = s.action.actionMap.enabled;
    map.Disable();

    // Kept so a slot already using the chosen key can take this one instead. Rebinding bNorth from
    // V to X moves bEast from X to V.
    string oldKey = s.key;
    op = s.action
    .PerformInteractiveRebinding(s.index)
    .WithControlsHavingToMatchPath("<Keyboard>")
    .WithControlsExcluding("<Keyboard>/anyKey")
    .WithCancelingThrough("<Keyboard>/escape")
    .OnMatchWaitForAnother(0.1f)
    .OnComplete(o =>
    {
      InputControl c = o.selectedControl;
      //letters are stored by their displayed name, so the layout is respected
      string d = c.displayName;
      // Letters come from the displayed name, so the letter the layout shows is stored. Other keys
      // use the control name, such as "space".
      string key = d.Length == 1 && char.IsLetter(d[0]) ? d.ToUpper() : c.name;

      foreach (RebindHelper.Slot n in Slots)
        if (n != s && Rebind.same(n.key, key))//conflict
        {
          n.key = oldKey;
          n.action?.ApplyBindingOverride(n.index, n.Path);
        }

      s.key = key;
      s.action.ApplyBindingOverride(s.index, s.Path);

      current.save();
      buildLookup();
      end(map, wasEnabled, onDone);
    })
    .OnCancel(o =>
    {
      // Re-applies the slot's unchanged key so its override is restored after the cancelled
      // operation.
      s.action.ApplyBindingOverride(s.index, s.Path);
      end(map, wasEnabled, onDone);
    })
    .Start();
  }

  public void cancelRebind() => op?.Cancel();

  void end(InputActionMap map, bool wasEnabled, Action onDone)
  {
    op.Dispose();
    op = null;
    if (wasEnabled)
      map.Enable();
    onDone?.Invoke();
  }

  //add the custom button to the actions,never overwrite the original bindings
  void assign()
  {
    RebindCustom s = current;

    add(s.start, actions.buttonStart);
    add(s.back, actions.buttonBack);
    add(s.bNorth, actions.buttonNorth);
    add(s.bEast, actions.buttonEast);
    add(s.bSouth, actions.buttonSouth);
    add(s.bWest, actions.buttonWest);

    add(s.dNorth, actions.dPadNorth);
    add(s.dEast, actions.dPadEast);
    add(s.dSouth, actions.dPadSouth);
    add(s.dWest, actions.dPadWest);

    //joystick
    InputAction a = actions.joyLeft;
    // The composite takes index count and its parts follow in With order: Up count+1, Down
    // count+2, Left count+3, Right count+4.
    int count = a.bindings.Count;
    a.AddCompositeBinding("2DVector")
    .With("Up", s.joyLNorth.Path)
    .With("Down", s.joyLSouth.Path)
    .With("Left", s.joyLWest.Path)
    .With("Right", s.joyLEast.Path);

    part(s.joyLNorth, a, count + 1);
    part(s.joyLSouth, a, count + 2);
    part(s.joyLWest, a, count + 3);
    part(s.joyLEast, a, count + 4);


    add(s.triggerL, actions.triggerL);
    add(s.triggerR, actions.triggerR);
    add(s.bumperL, actions.bumperL);
    add(s.bumperR, actions.bumperR);
  }

  static void add(RebindHelper.Slot s, InputAction a)
  {
    // The index is read before adding, which is the index the new binding receives.
    part(s, a, a.bindings.Count);
    a.AddBinding(s.Path);
  }

  static void part(RebindHelper.Slot s, InputAction a, int index)
  {
    s.action = a;
    s.index = index;
  }

  static readonly HashSet<InputActionMap> assigned = new HashSet<InputActionMap>();
}
