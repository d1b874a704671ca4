/*
 * Single persistent instance that subscribes to the TiniesInput joystick, trigger, button and
 * d-pad callbacks and routes each event through two selection queues. Every event first passes the
 * Buzz lock check, is recorded into the raw gamepad state and is offered to the absorb queue. Only
 * if that queue does not report it handled is it recorded into the controllable state and passed
 * to the controllable queue. Selections enter through queueSelection; the current one is the last
 * absorb if any, else the last controllable.
 */
using fwp.buzz;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// MANAGES INPUT SUBSCRIPTION AND DISTRIBUTION 
/// and selected objects
/// </summary>
public class TinySelector : TiniesObject
{
  static Boolean isInputDisabled()
  {
    return Buzz.instance.isLocking();
  }

  public static TinySelector instance;
  /// <summary>
  /// Records every input that passes the lock, even input an absorb consumes. gamepadControllable
  /// gets only what the absorbs let through.
  /// </summary>
  InputControllerState gamepad = new InputControllerState();
  InputControllerState gamepadControllable = new InputControllerState();
  TinySelectorSub<ISelectableAbsorb> absorbs
  = new TinySelectorSub<ISelectableAbsorb>();

  TinySelectorSub<ISelectableControllable> controllables
  = new TinySelectorSub<ISelectableControllable>();

  public TinySelectorSub<ISelectableAbsorb> Absorbs { get { return absorbs; } }
  public TinySelectorSub<ISelectableControllable> Controllables { get { return controllables; } }


  /// <summary>
  /// Raised only by queueSelection, never on unqueue or deselect.
  /// </summary>
  public Action<ISelectable> onSelectionChanged = null;
  protected override void build()
  {
    base.build();
    // Only the first built instance is kept. A later one destroys just this component and leaves
    // its GameObject in place.
    if (instance == null)
    {
      instance = this;
      DontDestroyOnLoad(instance.gameObject);
    }
    else
    { GameObject.Destroy(this); }
  }

  protected override bool isVerbose()
  {
    return base.isVerbose() ||
    Terbosity.IsToggled(TerbositySection.interactor);
  }


  protected override void setupInternal()
  {
    base.setupInternal();
    TiniesInput.subJoysticks(true, onJoystick, onJoystickRelease);
    TiniesInput.subTriggers(true, onTrigger);
    TiniesInput.subButtons(true, onButton);
    TiniesInput.subDPad(true, onDPad);

  }

  protected override void onDestroy()
  {
    base.onDestroy();
    // Unsubscribes with the same handlers given in setupInternal, so the two lists must stay in
    // step.
    TiniesInput.subJoysticks(false, onJoystick, onJoystickRelease);
    TiniesInput.subTriggers(false, onTrigger);
    TiniesInput.subButtons(false, onButton);
    TiniesInput.subDPad(false, onDPad);
  }
  public void deselectTinies()
  {
    // The release is sent before the queue empties so the selected tinies still receive it, then
    // the stored joystick values are zeroed. Absorbs are left queued.
    bubbleNeutral();
    controllables.deselectAll();
    forceNeutral();
  }

  public InputControllerState getControls()
  {
    return gamepadControllable;
  }
  public InputControllerState getRawControls()
  {
    return gamepad;
  }

  public bool isControllingAnyTiny()
  {
    return getCurrentTiny() != null;
  }

  public bool setControllableSelection(ISelectableControllable next)
  { //nothing, warn and return
    if (next == null)
    {
      Debug.LogWarning("no next returned");
      return false;
    }
    // Compares against the overall current selection, which prefers an absorb. Returns true for
    // both a fresh and an existing selection. It queues without a second release because
    // deselectTinies already sent one.
    if (isCurrentSelection(next) == false)
    { //deselect existing tiny(s)
      deselectTinies();
      queueSelection(next,false);
    }
    return true;//already the same, do nothing
  }


  //----------API ---------------

  /// <summary>
  /// queue for input passthrough and target
  /// </summary>
  /// <param name="target"></param>
  public void queueSelection(ISelectable target, Boolean forceInputRelease = true)
  {
    if (target == null)
    {
      Debug.LogError("don't use queue for clearing, use deselect");
      return;
    }
    if (forceInputRelease)
    {
      bubbleNeutral();//QUEUE FUNNY !
    }

    // Absorb is tried first, so an object implementing both interfaces is queued only as an
    // absorb.
    ISelectableAbsorb casted = target as ISelectableAbsorb;
    if (casted != null)
    {
      absorbs.queueSelection(target as ISelectableAbsorb);
      onSelectionChanged?.Invoke(casted);
      return;
    }


    ISelectableControllable casted2 = target as ISelectableControllable;
    if (casted2 != null)
    {
      controllables.queueSelection(casted2);
      onSelectionChanged?.Invoke(casted2);
      return;
    }

    // An ISelectable implementing neither interface throws here.
    throw new NotImplementedException("could not queue object : " + target + " = unsupported type");
  }

  public void unqueueSelection(ISelectable target)
  {
    if (target == null)
    {
      Debug.LogWarning("nothing given to unqeue ??");
      return;
    }

    ISelectableAbsorb casted = target as ISelectableAbsorb;
    if (casted != null)
    {
      absorbs.unqueueSelection(casted);
    }
    // There is no early return, so an object implementing both interfaces is removed from both
    // queues.
    ISelectableControllable casted2 = target as ISelectableControllable;
    if (casted2 != null)
    {
      controllables.unqueueSelection(casted2);
    }
  }

  /// <summary>
  /// used by Select picker, when harming, merging or scripted actions
  /// </summary>
  public void unqueueActiveTiny()
  {
    BrainCritterTiny brain = getCurrentTiny();
    if (brain != null)
    {
      unqueueSelection(brain);
    }
  }

  public void bubbleNeutral()
  {
    // Goes through the normal handlers, so it is dropped while input is locked and can be consumed
    // by an absorb.
    onJoystickRelease(InputJoystickSide.LEFT);//unstack continuous movement
    onButton(InputButtons.PAD_SOUTH, false);
  }
  void forceNeutral()
  {
    //IMPORTANT !!
    gamepad.resetJoysticks();
    gamepadControllable.resetJoysticks();
  }

  public T getFromControllablesQueue<T>() where T : class, ISelectable
  {
    return controllables.extractFromQueue<T>();
  }
  //----------API (SELECTED) ---------------
  public bool HasControlledSelection { get => getCurrentControllable() != null; }
  public bool HasTinySelection { get { return controllables.HasSomething; } }

  public bool HasSelection<T>() where T : ISelectable
  {
    // Controllables are checked before absorbs; either queue holding a T is enough.
    if (controllables.has<T>()) return true;
    if (absorbs.has<T>()) return true;
    return false;
  }

  public ISelectable getCurrentSelection()
  {
    ISelectable absorb = absorbs.getLast();
    if (absorb != null)
      return absorb;
    return controllables.getLast();
  }

  public BrainCritterTiny getCurrentTiny()
  {
    if (HasTinySelection == false) { return null; }
    // Null when the last controllable is not a BrainCritterTiny.
    return controllables.getLast() as BrainCritterTiny;
  }


  public ISelectableControllable getCurrentControllable()
  {
    return controllables.getLast();
  }


  public bool isCurrentSelection(ISelectable select)
  {
    if (select == null) { return false; }
    return getCurrentSelection() == select;
  }

  public bool isCurrentControllable(ISelectableControllable select)
  {
    if (select == null) { return false; }
    // True for any position in the queue, not only the last.
    return controllables.Has(select);
  }



  private void onJoystickRelease(InputJoystickSide side)
  {
    onJoystick(side, Vector2.zero);
  }

  private void onJoystick(InputJoystickSide side, Vector2 value)
  {
    if (isInputDisabled()) { return; }

    // The raw state is updated before the absorb check, so it reflects input even when that input
    // is consumed.
    gamepad.mimic(side, value);
    if (absorbs.onJoystick(side, value))
    {
      return;
    }
    gamepadControllable.mimic(side, value);
    controllables.onJoystick(side, value);
  }

  private void onTrigger(InputTriggers side, float value)
  { if (isInputDisabled()) { return; }

    gamepad.mimic(side, value);
    if (absorbs.onTrigger(side, value))
    {
      return;
    }
    gamepadControllable.mimic(side, value);
    controllables.onTrigger(side, value);
  }

  private void onButton(InputButtons type, bool status)
  { if (isInputDisabled()) { return; }

    gamepad.mimic(type, status);
    if (absorbs.onButton(type, status))
    {
      return; //BLOCK EVERYTHING  (but continuous selection)
    }
    gamepadControllable.mimic(type, status);
    controllables.onButton(type, status);
  }

  private void onDPad(InputDPad type, bool status)
  { if (isInputDisabled()) { return; }
    gamepad.mimic(type, status);
    if (absorbs.onDPad(type, status))
    {
      return;
    }
    gamepadControllable.mimic(type, status);
    controllables.onDPad(type, status);
  }

  //for edges
  public List<ISelectable> debug_getQueue()
  {
    List<ISelectable> result = new List<ISelectable>();
    // Absorbs come first, then controllables, in a new list each call.
    result.AddRange(absorbs.queue);
    result.AddRange(controllables.queue);
    return result;
  }

  public override string stringify()
  {
    string base_result = base.stringify();
    ISelectable select = getCurrentSelection();
    if (select == null)
    {
      base_result += "\n current selection:-none-";
    }
    else
    { base_result += "\nselection.current:" + select; }

    base_result += "\n selection.controllable:" + getCurrentControllable()?.ToString();
    base_result += "\n selection.tiny:" + getCurrentTiny()?.ToString();


    MonoBehaviour cast = select as MonoBehaviour;
    if (cast != null)
    {
      base_result += "\n [MONO] " + cast.GetType() + ":" + cast.name;
    }

    base_result += "\n" + absorbs.stringify();
    base_result += "\n" + controllables.stringify();
    return base_result;
  }

  protected override string getStampColorHex()
  {
    return "f80ee6";
  }

  public static T fetchAnySelectable<T>()
where T : ISelectable
  {
    // Unsorted search, so with several matches which one is returned is not defined. The default
    // is returned when none match.
    MonoBehaviour[] objs = GameObject.FindObjectsByType<MonoBehaviour>(FindObjectsSortMode.None);

    foreach (MonoBehaviour mono in objs)
    {
      ISelectable casted = mono as ISelectable;
      if (casted != null)
      {
        // Selectables that are not a T are skipped.
        if (casted is T cast) { return cast; }
      }
    }
    return default(T);
  }

}
